/*
 * Finite state machine over the turn objects. A table maps each TurnType except None to the
 * instance built by TurnStateSet, and ChangeStatus exits the current turn before entering the new
 * one with the given arguments.
 */
using Battle.TurnBase;
using System.Collections.Generic;

public class TurnManager
{
    private TurnStateSet m_BattleStateSet;
    public TurnType curstate;
    protected Dictionary<TurnType, BaseTurn> m_theFSM;

    public TurnManager(TurnBaseBattleSystem turnbaseBattleSystem)
    {
        m_BattleStateSet = new TurnStateSet(turnbaseBattleSystem);
        m_theFSM = new Dictionary<TurnType, BaseTurn>();
        //字典赋值操作
        m_theFSM[TurnType.Player] = m_BattleStateSet.playerTurn;
        m_theFSM[TurnType.Enemy] = m_BattleStateSet.enemyTurn;
        m_theFSM[TurnType.MouseFruit] = m_BattleStateSet.mouseFruitTurn;
        m_theFSM[TurnType.MamezouTurn] = m_BattleStateSet.mamezouTurn;
        m_theFSM[TurnType.NusuttoMameTurn] = m_BattleStateSet.nusuttoMameTurn;
        curstate = TurnType.None;
    }

    public virtual void Dispose()
    {
        // Every turn is exited, whether it was entered or not, and then the table is emptied.
        curstate = TurnType.None;
        foreach (var item in m_theFSM)
        {
            item.Value.Exit();
        }
        m_theFSM.Clear();
    }

    //Update 函数
    public virtual void Update()
    {
        if (TurnType.None == curstate)
        {
            return;
        }
        m_theFSM[curstate].Update();
    }

    //状态的切换
    public virtual void ChangeStatus(TurnType newState, params object[] args)
    {
        //先离开原先的状态
        if (TurnType.None != curstate)
        {
            m_theFSM[curstate].Exit();
        }
        //再进入到新的状态
        curstate = newState;
        // The current state is set before Enter, so a turn that switches again inside its own
        // Enter exits the right state. A type with no entry, such as None, just becomes current
        // and nothing is entered.
        if (m_theFSM.ContainsKey(curstate))
        {
            m_theFSM[curstate].Enter(args);
        }
    }
}
