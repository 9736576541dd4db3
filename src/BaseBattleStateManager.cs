/*
 * Runs a table of battle states keyed by BattleState. ChangeStatus exits the current state before
 * entering the new one, Update forwards to the current state, and Dispose exits every state and
 * empties the table. m_theFSM is not filled here and must be assigned before these calls.
 */
using System.Collections.Generic;

public class BaseBattleStateManager
{
    protected Dictionary<BattleState, BaseBattleState> m_theFSM;
    public BattleState curstate = BattleState.None;

    public BaseBattleStateManager()
    {
    }

    virtual public void Dispose()
    {
        curstate = BattleState.None;
        foreach (var p in m_theFSM)
        {
            p.Value.Exit();
        }
        m_theFSM.Clear();
    }

    public virtual void Update()
    {
        if (curstate != BattleState.None && m_theFSM.ContainsKey(curstate))
        {
            m_theFSM[curstate].Update();
        }
    }

    virtual public void ChangeStatus(BattleState newState, params object[] args)
    {
        if (curstate != BattleState.None)
            m_theFSM[curstate].Exit();

        curstate = newState;
        // A state missing from the table still becomes current. It just gets no Enter, and Update
        // then skips it.
        if (m_theFSM.ContainsKey(curstate))
            m_theFSM[curstate].Enter(args);
    }
}
