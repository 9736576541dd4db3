/*
 * Ghost that wanders at random and, at scripted pacman steps, steals a cookie from a cell or puts
 * the stolen cookie back on another. Finished pacman moves raise a step counter. When the counter
 * reaches the current entry's turn and nothing is under way, Process picks Steal or Put from the
 * entry's action text, and DoAction carries it out. A Steal places the ghost straight on the cell,
 * while a Put walks there and acts from FinishedMove. Both end in FinishedProcess, which advances
 * the entry and resumes wandering. IsStepWillProcess lets other code see which cell is about to be
 * acted on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mogo.Util;
using UnityEngine;
using UnityEngine.UI;

public class EntityNusuttoMame : EntityGhost
{
    public enum Action
    {
        None,
        Steal,
        Put,
    }

    private List<MapData.NusuttoMameData> m_Data;
    private System.Action OnFinishedProcess;
    private int m_IndexData = 1;
    public bool processing;
    private Action m_Action = Action.None;

    int m_PacmanStep;
    /// <summary>
    /// Holds the cookie taken by the last Steal; a Put with nothing stored here finishes without
    /// creating a cookie.
    /// </summary>
    ActorFruit m_Cookie;

    public EntityNusuttoMame(CharacterType type) : base(type)
    {
        movementSpeed = 2;
        m_LastTimerMove = Time.time + 3;
        GenDelayMove();
        GameManager.Instance.playerManager.pacman.OnFinishedMove += OnPacmanFinishedMove;
    }

    public override void Dispose()
    {
        base.Dispose();
        GameManager.Instance.playerManager.pacman.OnFinishedMove -= OnPacmanFinishedMove;
    }

    public override void Update()
    {
        base.Update();
        CheckMove();
    }

    public override void CreateModel(System.Action finished)
    {
        string path = "Prefabs/NusuttoMame";
        LoaderHelper.CreateObject(path, go =>
        {
            ActorGhost actorNusuttoMame = go.AddComponent<ActorNusuttoMame>();
            actorNusuttoMame.SetEntity(this);
            actor = actorNusuttoMame;
            GameObject = go;
            Transform = go.transform;
            go.tag = "Ghost";
            animator = go.GetComponent<Animator>();
            // The model starts hidden; DoAction shows it for a Steal.
            go.gameObject.SetActive(false);
            finished();
        });
    }

    void OnPacmanFinishedMove(EntityCharacter character)
    {
        m_PacmanStep++;
        if (processing)
            return;
        if (m_IndexData < m_Data.Count && m_PacmanStep >= m_Data[m_IndexData].turn)
            Process(null);
    }

    public bool IsStepWillProcess(out Cell cellProcess)
    {
        // Reports the cell both while an entry is being acted on and one step before its turn. For
        // a step count of 4 and a turn of 5 it returns that cell; otherwise it returns false with
        // cell (-5, -5).
        if (processing && m_IndexData < m_Data.Count)
        {
            cellProcess = m_Data[m_IndexData].cell;
            return true;
        }
        if (m_IndexData < m_Data.Count && (m_PacmanStep + 1) == m_Data[m_IndexData].turn)
        {
            cellProcess = m_Data[m_IndexData].cell;
            return true;
        }
        cellProcess = new Cell(-5, -5);
        return false;
    }

    public void SetData(List<MapData.NusuttoMameData> data)
    {
        m_Data = data;
    }

    public List<MapData.NusuttoMameData> GetData()
    {
        return m_Data;
    }

    public MapData.NusuttoMameData GetCurrentData()
    {
        if (m_IndexData >= m_Data.Count)
            return null;
        return m_Data[m_IndexData];
    }

    public void Process(System.Action finished)
    {
        processing = true;
        OnFinishedProcess = finished;
        // Any action text other than exactly "Steal" is treated as Put.
        if (GetCurrentData().action == "Steal")
            m_Action = Action.Steal;
        else
            m_Action = Action.Put;
        GameManager.Instance.StartCoroutine(DoAction());
    }

    public IEnumerator DoAction()
    {
        Cell cell = GetCurrentData().cell;
        if (m_Action == Action.Steal)
        {
            // For Steal the ghost is placed straight on the cell and shown, not walked there; a
            // wander still under way ends first, so its end starts no second Steal. Steal reads
            // lastCell.
            Idle();
            Transform.position = GameManager.Instance.battleManager.mapManager.GetPosByCell(cell);
            Travel(cell);
            actor.gameObject.SetActive(true);
            yield return new WaitForSeconds(1.2f);
            actor.StartCoroutine(Steal());
        }
        else
            MoveToCell(cell);
        yield return null;
    }

    IEnumerator Steal()
    {
        m_Cookie = GameManager.Instance.battleManager.mapManager.DeleteCookie(lastCell);
        if (m_Cookie != null)
        {
            SoundManager.PlaySound(SoundName.Sound_Nastumame);
            PlayAction((int)GhostMotionType.STEAL);
            yield return new WaitForSeconds(1f);
            FinishedProcess();
        }
        else
        {
            // With no cookie to take, the process still finishes one frame later, so the entry is
            // not repeated.
            yield return null;
            FinishedProcess();
        }
    }

    IEnumerator Put()
    {
        SoundManager.PlaySound(SoundName.Sound_Nastumame);
        PlayAction((int)GhostMotionType.PUT);
        yield return new WaitForSeconds(1f);
        // The cookie is created on the cell the ghost arrived at, after the one-second put
        // animation.
        GameManager.Instance.battleManager.mapManager.CreateCookie(lastCell);
        FinishedProcess();
    }

    float m_LastTimerMove;
    float m_DelayMove;

    void GenDelayMove()
    {
        m_DelayMove = UnityEngine.Random.Range(3, 5);
    }

    void CheckMove()
    {
        if (processing)
            return;
        if (currentMotionState != MidaNex.FSM.MotionState.IDLE)
            return;
        if (Time.time - m_LastTimerMove >= m_DelayMove)
        {
            m_LastTimerMove = Time.time;
            // While skipMove is set, each due wander is skipped and the delay grows by one second.
            if (skipMove)
            {
                m_DelayMove++;
                return;
            }
            Vector3 pos = GameManager.Instance.battleManager.mapManager.GetRandomPosInMap();
            ChangeMotionState(MidaNex.FSM.MotionState.WALKING, pos, false);
            GenDelayMove();
        }
    }

    public override void FinishedMove()
    {
        m_LastTimerMove = Time.time;
        ChangeMotionState(MidaNex.FSM.MotionState.IDLE);
        // Arrivals from a wander while no action is set fall through to the base handling.
        if (m_Action == Action.Steal)
            actor.StartCoroutine(Steal());
        else if (m_Action == Action.Put)
        {
            if (m_Cookie == null)
                FinishedProcess();
            else
                actor.StartCoroutine(Put());
        }
        else
            base.FinishedMove();
    }

    void FinishedProcess()
    {
        // The index advances before processing clears, so the next OnPacmanFinishedMove already
        // checks the following entry's turn.
        m_IndexData++;
        PlayAction((int)GhostMotionType.DEFAULT);
        Idle();
        if (OnFinishedProcess != null)
            OnFinishedProcess();
        m_Action = Action.None;
        processing = false;
        m_LastTimerMove = Time.time;
    }
}
