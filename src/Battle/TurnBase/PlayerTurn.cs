/*
 * Handles the player's turn. Enter gets the pacman, starts the player manager's turn and shows its
 * step HUD, or ends the game with NoWay when the pacman has no road left. A touch that passes all
 * checks moves the pacman one cell and locks further touches until the move finishes. The finish
 * handler teleports if needed, then either re-enters the player turn or, once the player manager
 * reports the turn finished, hands play to the mouse fruit turn. Press and release show and hide
 * the point mark and the light fruit.
 */
using UnityEngine;
using AI.BehaviorTree;

namespace Battle.TurnBase
{
    public class PlayerTurn : BaseTurn
    {
        private EntityPacman m_Pacman;
        private MapManager m_MapManager;
        private bool m_Lock;

        public PlayerTurn(TurnBaseBattleSystem turnBaseBattleSystem)
            : base(turnBaseBattleSystem)
        {
            // 预加载优化
            EffectManager.Play("Prefabs/Effect/FX_Click", GameManager.Instance.battleManager.mapManager.root, Vector3.zero, false, true);
        }

        public override void AddListeners()
        {
            base.AddListeners();
            Mogo.Util.EventDispatcher.AddEventListener<Vector2>("OnTouch", OnTouch);

            InputManager.OnPress += OnPress;
            InputManager.OnMouseUp += OnMouseUp;
        }

        public override void RemoveListeners()
        {
            base.RemoveListeners();

            Mogo.Util.EventDispatcher.RemoveEventListener<Vector2>("OnTouch", OnTouch);
            // m_Pacman is null before the first Enter, and TurnManager's Dispose can call Exit on
            // a turn that was never entered.
            if (m_Pacman != null)
            {
                m_Pacman.OnFinishedMove -= OnPacmanFinishedMove;
            }

            InputManager.OnPress -= OnPress;
            InputManager.OnMouseUp -= OnMouseUp;
        }

        public override void Exit()
        {
            base.Exit();

            // The step HUD is left alone once the game is over.
            if (m_Pacman != null && GameManager.Instance.IsGameOver() == false)
            {
                HUDManagerUI.Instance.HidePacmanStep(m_Pacman);
            }
        }

        public override void Enter(params object[] args)
        {
            // Each Enter clears the lock, so the player turn that is re-entered after a step
            // accepts a new touch.
            m_Lock = false;
            base.Enter(args);

            m_Pacman = m_Owner.playerManager.pacman;
            m_MapManager = GameManager.Instance.battleManager.mapManager;
            m_Owner.playerManager.BeginTurn();
            // The handler is added on each Enter and removed on Exit through RemoveListeners, so
            // each entry holds exactly one subscription.
            m_Pacman.OnFinishedMove += OnPacmanFinishedMove;

            HUDManagerUI.Instance.CreatePacmanStep(m_Pacman);

            if (GameManager.Instance.IsGameOver() == false && m_Pacman.HasNextRoad() == false)
            {
                m_Pacman.Die();
                Mogo.Util.EventDispatcher.TriggerEvent<GameOverStatus>("OnGameOver", GameOverStatus.NoWay);
            }
        }

        private void CreateClickEffect(Cell cell)
        {
            Vector3 pos = GameManager.Instance.battleManager.mapManager.GetPosByCell(cell);
            // Missions from 21 on use the red click effect; mission 20, for example, gets the
            // plain one.
            string url = GameManager.Instance.playerManager.curMission >= 21 ? "Prefabs/Effect/FX_ClickRed" : "Prefabs/Effect/FX_Click";
            EffectManager.Play(url, GameManager.Instance.battleManager.mapManager.root, pos, false, false);
        }

        private void OnPacmanFinishedMove(EntityCharacter character)
        {
            // This is filled through ref by IsTeleportCell when lastCell is a teleport cell.
            Cell outnextCell = new Cell(0,0);
            if (GameManager.Instance.battleManager.mapManager.IsTeleportCell(m_Pacman.lastCell, ref outnextCell))
            {
                m_Pacman.Teleport(outnextCell);
                PanCamera.Instance.AutoPan();
            }

            // With the turn finished and the game still running, the player manager ends its turn
            // and the mouse fruit turn follows.
            if (m_Owner.playerManager.FinishedTurn() == true)
            {
                // End Turn
                if (GameManager.Instance.IsGameOver() == false)
                {
                    m_Owner.playerManager.EndTurn();
                    m_PlayingState.ChangeTurnType(TurnType.MouseFruit);
                }
            }
            else
            {
                // Switching to Player again exits and re-enters this turn, which resets the lock
                // and renews the subscriptions for the next step.
                m_PlayingState.ChangeTurnType(TurnType.Player);
            }
        }

        private void OnTouch(Vector2 pos)
        {
            if (GameManager.Instance.IsGameOver()) { return; }

            // The lock blocks touches while a move is under way; the next Enter clears it.
            if (m_Lock)
            {
                return;
            }

            Cell cell = m_MapManager.GetCellNearest(pos);
            // With BarrierJelly selected, a touch places it on the nearest cell instead of moving.
            // The item counts as used only if CreateItem succeeds, and the button sound plays
            // either way.
            if (m_Owner.playerManager.GetItemSelected() == BattleItem.BarrierJelly)
            {
                if(m_MapManager.CreateItem(BattleItem.BarrierJelly, cell))
                {
                    m_Owner.playerManager.UsedItem();
                }
                SoundManager.PlaySound(SoundName.Sound_CommonButton);
                return;
            }

            // A move needs a cell that is connected to the pacman's cell, not already traveled,
            // and passable from it on the map; any failed check ignores the touch.
            if (Utility.CheckCellConnect(m_Pacman.lastCell, cell) == false)
            {
                return;
            }
            if (m_Pacman.IsCellTraveled(cell) == true)
            {
                return;
            }
            if (m_MapManager.IsCellCanMove(m_Pacman.lastCell, cell) == false)
            {
                return;
            }

            // 创建出点击效果
            CreateClickEffect(cell);
            
            // 吃豆人点击移动
            m_Pacman.MoveToCell(cell);

            SoundManager.PlaySound(SoundName.Sound_PacmanMove);
           
            // 玩家行为
            m_Owner.playerManager.Process();
            m_Owner.playerManager.HideMarkEnemy();

            HUDManagerUI.Instance.HidePacmanStep(m_Pacman);

            // Input stays locked until OnPacmanFinishedMove changes the turn.
            m_Lock = true;
        }

        private void OnPress(Vector2 pos)
        {
            // The point mark is shown at the pacman's current cell.
            GameManager.Instance.battleManager.pointMarkManager.ShowMark(m_Pacman.lastCell);
            if (GameManager.Instance.battleManager.lightFruitManager != null)
            {
                GameManager.Instance.battleManager.lightFruitManager.Show();
            }
        }

        private void OnMouseUp(Vector2 pos)
        {
            // The mark is hidden only while it is active, and the light fruit manager may be
            // absent.
            if (GameManager.Instance.battleManager.pointMarkManager.gameObject.activeInHierarchy)
            {
                GameManager.Instance.battleManager.pointMarkManager.HideMark();
            }
            if (GameManager.Instance.battleManager.lightFruitManager != null)
            {
                GameManager.Instance.battleManager.lightFruitManager.Hide();
            }
        }
    }
}
