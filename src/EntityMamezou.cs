/*
 * Ghost that wanders the map at random and, at scripted points, walks to a road and digs a black
 * choco there. Each finished pacman move raises a step counter. When the counter reaches the
 * current data entry's turn and no dig is under way, Process walks the ghost to that road.
 * FinishedMove then starts the Digging coroutine, and FinishedProcess advances to the next entry
 * and lets wandering resume. The processing flag keeps the two behaviours apart, because CheckMove
 * does nothing while it is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mogo.Util;
using UnityEngine;
using UnityEngine.UI;

public class EntityMamezou : EntityGhost
{
    public enum Action
    {
        None,
        Digging
    }

    private List<MapData.MamezouData> m_Data;
    private System.Action OnFinishedProcess;
    /// <summary>
    /// Index of the next data entry to act on; processing begins with entry 1.
    /// </summary>
    private int m_IndexData = 1;
    public bool processing;
    private Action m_Action = Action.None;
    MapData.Road m_Road;

    int m_PacmanStep;

    public EntityMamezou(CharacterType type) : base(type)
    {
        movementSpeed = 2;
        m_PacmanStep = 0;
        // The first wander waits three seconds longer than the usual delay; with a delay of 3 it
        // comes about 6 seconds after creation.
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
        string path = "Prefabs/Mamezou";
        LoaderHelper.CreateObject(path, go =>
        {
            ActorGhost actorMamezou = go.AddComponent<ActorMamezou>();
            actorMamezou.SetEntity(this);
            actor = actorMamezou;
            GameObject = go;
            Transform = go.transform;
            go.tag = "Ghost";
            animator = go.GetComponent<Animator>();
            finished();
        });
    }

    void OnPacmanFinishedMove(EntityCharacter character)
    {
        m_PacmanStep++;
        if (processing)
            return;
        // The step counter keeps growing during a dig, so an entry that came due meanwhile fires
        // on the next pacman move. For a turn of 5, the fifth finished move starts it.
        if (m_IndexData < m_Data.Count && m_PacmanStep >= m_Data[m_IndexData].turn)
            Process(null);
    }

    public void SetData(List<MapData.MamezouData> data)
    {
        m_Data = data;
    }

    public List<MapData.MamezouData> GetData()
    {
        return m_Data;
    }

    public MapData.MamezouData GetCurrentData()
    {
        if (m_IndexData >= m_Data.Count)
            return null;
        return m_Data[m_IndexData];
    }

    public void Process(System.Action finished)
    {
        processing = true;
        OnFinishedProcess = finished;
        m_Action = Action.Digging;
        MoveToRoad(GetCurrentData().road);
    }

    public override void FinishedMove()
    {
        // Resetting the wander timer on every arrival means the full delay must pass again before
        // the next wander.
        m_LastTimerMove = Time.time;
        ChangeMotionState(MidaNex.FSM.MotionState.IDLE);
        if (m_Action == Action.Digging)
            actor.StartCoroutine(Digging());
        else
            base.FinishedMove();
    }

    IEnumerator Digging()
    {
        SoundManager.PlaySoundLoop(SoundName.Sound_MamezouDigging);
        PlayAction((int)GhostMotionType.PROCESS);
        yield return new WaitForSeconds(1f);
        // This reads the entry before FinishedProcess advances the index, so the choco lands on
        // the road just walked to.
        GameManager.Instance.battleManager.mapManager.CreateDynamicBlackChoco(GetCurrentData().road);
        PlayAction((int)GhostMotionType.DEFAULT);
        FinishedProcess();
        SoundManager.StopSoundLoop(SoundName.Sound_MamezouDigging);
    }

    void FinishedProcess()
    {
        m_IndexData++;
        PlayAction((int)GhostMotionType.DEFAULT);
        Idle();
        if (OnFinishedProcess != null)
            OnFinishedProcess();
        m_Action = Action.None;
        processing = false;
        m_LastTimerMove = Time.time;
    }

    float m_LastTimerMove;
    float m_DelayMove;

    void GenDelayMove()
    {
        // The integer overload of Random.Range excludes its maximum, so the delay is 3 or 4
        // seconds.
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
            // A skipped wander lengthens the delay by one second each time, until skipMove clears;
            // GenDelayMove then resets it.
            if (skipMove)
            {
                m_DelayMove++;
                return;
            }
            MoveRandomNextRoad();
            GenDelayMove();
        }
    }

    public void MoveRandomNextRoad()
    {
        Vector3 pos = GameManager.Instance.battleManager.mapManager.GetRandomPosInMap();
        ChangeMotionState(MidaNex.FSM.MotionState.WALKING, pos, false);
    }

    public void MoveToRoad(MapData.Road road)
    {
        m_Road = road;
        Vector3 worldPos = GameManager.Instance.battleManager.mapManager.GetWorldPosBlackChoCo(m_Road);
        ChangeMotionState(MidaNex.FSM.MotionState.WALKING, worldPos, false);
    }

    public void SetRoad(MapData.Road road)
    {
        m_Road = road;
    }
}
