/*
 * Motion state machine for characters. FSMMotion maps each of the four real MotionState values to
 * one state object built for its owner, and the owner's currentMotionState holds the current one.
 * FSMMotion.Update ticks that state, and ChangeStatus switches states, exiting the old one before
 * entering the new. Asking for the current state again re-runs its Enter with new arguments and
 * skips both Exit and CheckCondition.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using Mogo.Util;

namespace MidaNex.FSM
{
    /// <summary>
    /// 状态类
    /// </summary>
    public enum MotionState
    {
        /// <summary>
        /// None is the starting state with no state object: FSMMotion.Update skips it, and
        /// ChangeStatus rejects it with an error log.
        /// </summary>
        None,
        IDLE,
        /// <summary>
        /// 行走
        /// </summary>
        WALKING,
        /// <summary>
        /// 死亡
        /// </summary>
        DEAD,
        IJIKE,
    }

    /// <summary>
    /// 状态机基类
    /// </summary>
    public interface IState
    {
        /// <summary>
        /// 进入状态
        /// </summary>
        void Enter(params object[] args);

        /// <summary>
        /// 退出状态
        /// </summary>
        void Exit();
        /// <summary>
        /// 更新状态
        /// </summary>
        void Update();
        /// <summary>
        /// ChangeStatus checks this only for a real change of state, and every state here returns
        /// true.
        /// </summary>
        bool CheckCondition();
    }

    public class BaseState : IState
    {
        protected EntityCharacter m_Owner;

        public BaseState(EntityCharacter owner)
        {
            m_Owner = owner;
        }

        public virtual void Enter(params object[] args) { }

        public virtual void Update() { }

        public virtual void Exit() { }

        public virtual bool CheckCondition()
        {
            return true;
        }
    }

    public abstract class FSMParent
    {
        protected Dictionary<MotionState, IState> theFSM;
        protected EntityCharacter m_theOwner;

        public FSMParent(EntityCharacter theOwner)
        {
            m_theOwner = theOwner;
            theFSM = new Dictionary<MotionState, IState>();
        }

        public virtual void Update() { }

        public virtual void ChangeStatus(MotionState newState, params object[] args) { }
    }

    public class MotionStateSet
    {
        public StateIdle stateIdle;
        public StateWalking stateWalking;
        public StateDie stateDie;
        public StateIjike stateIjike;

        public MotionStateSet(EntityCharacter theOwner)
        {
            stateIdle = new StateIdle(theOwner);
            stateWalking = new StateWalking(theOwner);
            stateIjike = new StateIjike(theOwner);
            stateDie = new StateDie(theOwner);
        }
    }

    public class FSMMotion : FSMParent
    {
        MotionStateSet m_MotionStateSet;

        public FSMMotion(EntityCharacter theOwner) : base(theOwner)
        {
            // One instance per state per owner, so fields such as the walking state's cached map
            // persist across entries.
            m_MotionStateSet = new MotionStateSet(theOwner);
            theFSM.Add(MotionState.IDLE, m_MotionStateSet.stateIdle);
            theFSM.Add(MotionState.WALKING, m_MotionStateSet.stateWalking);
            theFSM.Add(MotionState.IJIKE, m_MotionStateSet.stateIjike);
            theFSM.Add(MotionState.DEAD, m_MotionStateSet.stateDie);
        }

        public override void Update()
        {
            if (m_theOwner.currentMotionState == MotionState.None)
                return;
            // Every non-None value is registered in the constructor, so this lookup finds a state.
            theFSM[m_theOwner.currentMotionState].Update();
        }

        public override void ChangeStatus(MotionState newState, params object[] args)
        {
            IState fsmState;
            if (!theFSM.TryGetValue(newState, out fsmState))
            {
                Debug.LogError("error state in Motion FSM.");
                return;
            }

            // Re-entering the same state is how a walking character gets a new target without
            // leaving WALKING.
            if (m_theOwner.currentMotionState == newState)
            {
                fsmState.Enter(args);
                return;
            }

            if (!fsmState.CheckCondition())
                return;
            
            if (m_theOwner.currentMotionState != MotionState.None)
                theFSM[m_theOwner.currentMotionState].Exit();

            m_theOwner.currentMotionState = newState;
            fsmState.Enter(args);
        }

    }

    public class StateDie : BaseState
    {
        public StateDie(EntityCharacter owner) : base(owner)
        {
        }

        public override void Enter(params object[] args)
        {
            // An inactive owner is skipped. Otherwise a pacman plays Die with its rotation reset,
            // and any other character is hidden, which is why Revive reactivates ghosts.
            if (m_Owner == null || !m_Owner.actor.gameObject.activeInHierarchy)
                return;

            if (m_Owner.characterType == CharacterType.Pacman)
            {
                m_Owner.PlayAction(ActionName.Die);
                m_Owner.Transform.localRotation = Quaternion.identity;
            }
            else
            {
                m_Owner.GameObject.SetActive(false);
            }
        }

        public override void Exit()
        {
        }

        public override bool CheckCondition()
        {
            return base.CheckCondition();
        }
    }

    public class StateIdle : BaseState
    {
        /// <summary>
        /// Start of the current wait, in Time.time seconds.
        /// </summary>
        float m_LastTimePlayAnim;
        /// <summary>
        /// Seconds to wait before the next idle animation.
        /// </summary>
        float m_Delay;
        /// <summary>
        /// Set once an idle animation has played during this entry, and reset by Enter.
        /// </summary>
        bool m_bPlayIdle;

        public StateIdle(EntityCharacter owner) : base(owner)
        {
        }

        public override void Enter(params object[] args)
        {
            // The timer and flag reset before the activity checks, so they restart even on an
            // inactive owner.
            m_bPlayIdle = false;
            m_LastTimePlayAnim = Time.time;
            

            if (m_Owner == null || m_Owner.actor == null || m_Owner.actor.gameObject == null || !m_Owner.actor.gameObject.activeInHierarchy)
                return;

            if (IsCharacterHasIdle())
            {
                GenDelay();
            }
        }

        public override void Update()
        {
            base.Update();
            // Mamezou and NusuttoMame play at most one idle animation per entry, and while
            // processing, the timer restarts each frame. Ghosts skip these checks and repeat after
            // every delay.
            if (m_Owner.characterType == CharacterType.NusuttoMame)
            {
                if (m_bPlayIdle)
                {
                    return;
                }
                EntityNusuttoMame nusu = (EntityNusuttoMame)m_Owner;
                if (nusu.processing)
                {
                    m_LastTimePlayAnim = Time.time;
                    return;
                }
            }
            if (m_Owner.characterType == CharacterType.Mamezou)
            {
                if (m_bPlayIdle)
                {
                    return;
                }
                EntityMamezou mamezou = (EntityMamezou)m_Owner;
                if (mamezou.processing)
                {
                    m_LastTimePlayAnim = Time.time;
                    return;
                }
            }

            // When the delay has passed, a new delay is drawn, an animation plays, and skipMove
            // holds movement until Reset clears it 1.5 s later.
            if (IsCharacterHasIdle() && (Time.time - m_LastTimePlayAnim >= m_Delay))
            {
                GenDelay();
                PlayIdleAnim();
                m_Owner.skipMove = true;
            }
        }

        public override void Exit()
        {
        }

        public override bool CheckCondition()
        {
            return base.CheckCondition();
        }

        private void GenDelay()
        {
            m_LastTimePlayAnim = Time.time;
            // With AnimationDelay 4, the delay falls between 3.2 and 4.8 s.
            m_Delay =
                Random.Range(0.8f, 1.2f) * GameManager.Instance.dataInfoManager.gameConfigData.AnimationDelay;

            if (m_Owner.characterType == CharacterType.Mamezou || m_Owner.characterType == CharacterType.NusuttoMame)
            {
                // With int arguments, Random.Range(0, 3) returns 0, 1 or 2, so a 1 gives a 1 s
                // delay and the rest give 10 s.
                if (Random.Range(0, 3) == 1) //播放的概率为1/3
                {
                    m_Delay = 1f;
                }
                else
                {
                    m_Delay = 10f;
                }
            }
        }

        private void PlayIdleAnim()
        {
            m_bPlayIdle = true;
            // The int overload excludes the maximum, so the action is 4 or 5.
            int rand = Random.Range(4, 6);
            m_Owner.PlayAction(rand);
            m_Owner.actor.StartCoroutine(Reset());
        }

        IEnumerator Reset()
        {
            yield return new WaitForSeconds(1.5f);
            // The Idle action is restored only if the owner is still idle, so a walk or IJIKE
            // started meanwhile keeps its animation. skipMove is cleared either way.
            if(m_Owner.currentMotionState == MotionState.IDLE)
                m_Owner.PlayAction(ActionName.Idle);
            m_Owner.skipMove = false;
        }

        private bool IsCharacterHasIdle()
        {
            if (m_Owner.characterType == CharacterType.Mamezou
                || m_Owner.characterType == CharacterType.NusuttoMame
                || m_Owner.characterType == CharacterType.BlueGhost
                || m_Owner.characterType == CharacterType.GreenGhost
                || m_Owner.characterType == CharacterType.PinkGhost
                || m_Owner.characterType == CharacterType.PurpleGhost)
                return true;
            else return false;
        }
    }

    public class StateIjike : BaseState
    {
        public StateIjike(EntityCharacter owner) : base(owner)
        {
        }

        public override void Enter(params object[] args)
        {
            // Plays the Ijike action only while the owner's object is active in the hierarchy.
            if (m_Owner == null || !m_Owner.actor.gameObject.activeInHierarchy)
                return;
            
            m_Owner.PlayAction(ActionName.Ijike);
        }

        public override void Exit()
        {
            base.Exit();
        }

        public override bool CheckCondition()
        {
            return base.CheckCondition();
        }
    }

    /*
     * 行走状态
     */
    public class StateWalking : BaseState
    {
        /// <summary>
        /// Set only in cell mode, and recorded through Travel on arrival.
        /// </summary>
        Cell m_CellTarget;
        Vector3 m_TargetPos;
        /// <summary>
        /// Chooses whether args[0] is a Cell or a world position.
        /// </summary>
        bool m_MoveToCell;
        MapManager m_MapManager;

        public StateWalking(EntityCharacter owner) : base(owner)
        {
        }

        public override void Enter(params object[] args)
        {
            // The map manager is cached on the first Enter and reused on later ones.
            if (m_MapManager == null)
            {
                m_MapManager = GameManager.Instance.battleManager.mapManager;
            }

            // Argument layout: args[1] is a bool, and args[0] is a Cell when it is true and a
            // Vector3 position when it is false. MoveToCell passes (cell, true).
            m_MoveToCell = (bool) args[1];
            if (m_MoveToCell)
            {

                m_CellTarget = (Cell) args[0];
                m_TargetPos = m_MapManager.GetPosByCell(m_CellTarget);
            }
            else
            {
                m_TargetPos = (Vector3) args[0];
            }
            // A pacman turns to face the target, and a ghost plays Idle, which also shows its
            // child 0.
            if (m_Owner is EntityPacman)
            {
                UpdateDirection();
            }
            if (m_Owner is EntityGhost)
            {
                m_Owner.PlayAction(ActionName.Idle);
            }
            m_Owner.pathRenderManager.BeginDrawPath(m_TargetPos);
        }

        public override void Exit()
        {
        }

        public override bool CheckCondition()
        {
            return base.CheckCondition();
        }

        public override void Update()
        {
            if (m_Owner.stop)
                return;

            base.Update();

            if (m_CellTarget != null || !m_MoveToCell)
            {
                // MoveTowards advances at most speed × deltaTime: at speed 2 and 0.02 s per frame
                // that is 0.04 units. Within 0.01 counts as arrived, without snapping to the
                // target.
                if (Vector3.Distance(m_Owner.Position, m_TargetPos) > 0.01f)
                {
                    m_Owner.Transform.position =
                        Vector3.MoveTowards(m_Owner.Position, m_TargetPos, m_Owner.movementSpeed * Time.deltaTime);

                    m_Owner.pathRenderManager.UpdatePath();
                }
                else
                {
                    // Arrival records the cell in cell mode. FinishedMove then switches to IDLE
                    // and raises OnFinishedMove before the path drawing ends.
                    if (m_MoveToCell)
                        m_Owner.Travel(m_CellTarget);
                    m_Owner.FinishedMove();
                    m_Owner.pathRenderManager.EndDrawPath(m_TargetPos);
                }
            }
        }

        void UpdateDirection()
        {
            m_Owner.Transform.rotation = Quaternion.AngleAxis(GetAngleLookAt(m_Owner.Position, m_TargetPos), Vector3.forward);
        }



        /// <summary>
        /// The angle is measured about the z axis from +x: a target straight up gives 90 degrees
        /// and one to the left gives 180.
        /// </summary>
        float GetAngleLookAt(Vector3 current, Vector3 target)
        {
            Vector3 direction = target - current;
            float radian = Mathf.Atan2(direction.y, direction.x);
            return Mathf.Rad2Deg * radian;
        }
    }
}
