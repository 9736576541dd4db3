/*
 * A character that records the cells it has visited in order and drives movement through its
 * FSMMotion. MoveToCell, Idle and Die switch motion states, and Update ticks the FSM unless the
 * game is over or skipUpdate is set. When a walk reaches its cell, the walking state calls Travel
 * to record it and then FinishedMove, which idles and raises OnFinishedMove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaNex.FSM;
using UnityEngine;

public class EntityCharacter : EntityParent
{
    /// <summary>
    /// Raised after Idle has been entered, so handlers see the character already idle.
    /// </summary>
    public Action<EntityCharacter> OnFinishedMove;

    /// <summary>
    /// While true, the walking state's Update returns at once and the character holds its position.
    /// </summary>
    public bool stop;

    /// <summary>
    /// skipUpdate skips the whole Update, FSM included. skipMove is set by the idle state while an
    /// idle animation plays.
    /// </summary>
    public bool skipUpdate;
    public bool skipMove;

    public float movementSpeed = 2f;

    protected RuntimeAnimatorController animatorController;

    protected FSMMotion fsmMotion;

    /// <summary>
    /// Kept in visiting order. lastCell is the last entry and previousCell the one before it, and
    /// each is null while the list is too short.
    /// </summary>
    protected List<Cell> m_CellsTraveled;
    /// <summary>
    /// Only Travel adds here, with z set to 0.1. Teleport adds cells without positions, so the two
    /// lists can differ in length.
    /// </summary>
    protected List<Vector3> m_worldPosOfCellTraveled;

    public MotionState currentMotionState { get; set; }

    public EntityAI entityAI { get; set; }

    public Cell lastCell
    {
        get
        {
            if (m_CellsTraveled.Count == 0)
                return null;
            return m_CellsTraveled[m_CellsTraveled.Count - 1];
        }
    }

    public Cell previousCell
    {
        get
        {
            if (m_CellsTraveled.Count < 2)
                return null;
            return m_CellsTraveled[m_CellsTraveled.Count - 2];
        }
    }

    public CharacterType characterType { get; protected set; }

    public Animator animator { get; protected set; }

    public PathRenderManager pathRenderManager { get; protected set; }

    public EntityCharacter(CharacterType type)
    {
        characterType = type;
        fsmMotion = new FSMMotion(this);

        m_CellsTraveled = new List<Cell>();
        m_worldPosOfCellTraveled = new List<Vector3>();
        pathRenderManager = new PathRenderManager(this);
        skipUpdate = false;
        currentMotionState = MotionState.None;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public override void OnDestroyModel ()
    {
        base.OnDestroyModel();
    }

    public override void Update()
    {
        if (GameManager.Instance.IsGameOver())
            return;

        if (skipUpdate)
            return;
        
        base.Update();
        fsmMotion.Update();
    }

    public override void CreateModel(Action finished = null)
    {
        base.CreateModel(finished);

    }

    public override void CreateDeafaultModel()
    {
        base.CreateDeafaultModel();
    }

    public override void OnEnterWorld()
    {
        base.OnEnterWorld();
    }

    public override void OnLeaveWorld()
    {
        base.OnLeaveWorld();
    }

    public void PlayAction(int action)
    {
        // For the four ghost types, child 0 of the actor is shown only for the Idle action and
        // hidden for every other action.
        if (characterType == CharacterType.BlueGhost || characterType == CharacterType.GreenGhost
            || characterType == CharacterType.PinkGhost || characterType == CharacterType.PurpleGhost)
        {
            if (action == ActionName.Idle)
                actor.transform.GetChild(0).gameObject.SetActive(true);
            else
                actor.transform.GetChild(0).gameObject.SetActive(false);
        }

        // animator is unset until a model has loaded it, so actions before that only affect the
        // ghost child.
        if (animator != null)
        {
            animator.SetInteger("Action", action);
        }
    }

    public virtual void MoveToCell(Cell cell)
    {
        // The cell is passed with true, which tells the walking state to read args[0] as a Cell.
        ChangeMotionState(MotionState.WALKING, cell, true);
    }

    public virtual void Idle()
    {
        ChangeMotionState(MotionState.IDLE);
    }

    public virtual void Die()
    {
        ChangeMotionState(MotionState.DEAD);
    }

    public virtual void Teleport(Cell cell)
    {
        // Teleport records the cell without setting its fromCell and snaps the position with no
        // walk or FinishedMove.
        m_CellsTraveled.Add(cell);
        Transform.position = GameManager.Instance.battleManager.mapManager.GetPosByCell(cell);
    }

    /// <summary>
    /// A cell counts as traveled if it is the last cell, the cell the last one came from, or the
    /// other end of an already recorded edge from fromCell in either direction. For example, after
    /// A→B→C, B is traveled as C's source, but A is not from C, since no recorded edge joins A and
    /// C.
    /// </summary>
    public virtual bool IsCellTraveled(Cell cell, Cell fromCell = null)
    {
        if (m_CellsTraveled.Count == 0)
            return false;

        if (cell.IsSame(lastCell))
        {
            return true;
        }

        if (cell.IsSame(lastCell.fromCell))
        {
            return true;    
        }

        if (fromCell == null)
            fromCell = lastCell;

        var found = m_CellsTraveled.FirstOrDefault(
                p => p.fromCell != null && ((p.IsSame(cell) && p.fromCell.IsSame(fromCell)) || 
            (p.IsSame(fromCell) && p.fromCell.IsSame(cell))));
        if (found != null)
        {

            return true;
        }
        return false;
    }

    public virtual void FinishedMove()
    {
        Idle();
        if (OnFinishedMove != null)
            OnFinishedMove(this);
    }

    public virtual void Travel(Cell cell)
    {
        // Without a map, nothing is recorded.
        if (GameManager.Instance.battleManager.mapManager == null)
            return;

        if (!IsCellTraveled(cell))
        {
            // Linking the cell to the previous last cell forms the edges that IsCellTraveled
            // searches. Cells already traveled are not added again.
            cell.fromCell = lastCell;
            m_CellsTraveled.Add(cell);
            var pos = GameManager.Instance.battleManager.mapManager.GetPosByCell(cell);
            pos.z = 0.1f;
            m_worldPosOfCellTraveled.Add(pos);
        }
    }

    public virtual void ChangeMotionState(MotionState newState, params object[] args)
    {
        fsmMotion.ChangeStatus(newState, args);
    }

}
