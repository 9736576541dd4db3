using System;
using System.Collections.Generic;
using MidaNex.FSM;
using UnityEngine;

/// <summary>
/// Owns the ghosts of a battle: a pool of hidden ghost models made at the start, the spawned
/// ghosts, Mamezou and NusuttoMame, and the queue of ghost moves for the enemy turn.
/// </summary>
public class EnemyManager
{
    /// <summary>
    /// The coloured ghosts spawned so far, dead ones included. Pooled ghosts are not in it.
    /// </summary>
    public List<EntityGhost> ghosts = new List<EntityGhost>();
    public EntityMamezou mamezou;
    public EntityNusuttoMame nusuttoMame;

    private static readonly CharacterType[] m_GhostColors =
    {
        CharacterType.PinkGhost, CharacterType.BlueGhost, CharacterType.GreenGhost, CharacterType.PurpleGhost
    };

    private MapManager m_MapManager;
    private StrategyHandler m_StrategyHandler;
    private List<EntityGhost> m_Pool = new List<EntityGhost>();
    private int m_GhostCreated;
    private Queue<ProcessGhostHandler> m_Process;
    private bool m_HasStrategy;

    public EnemyManager()
    {
        m_MapManager = GameManager.Instance.battleManager.mapManager;
        m_StrategyHandler = new StrategyHandler(this);
    }

    public void Dispose()
    {
        foreach (var ghost in ghosts)
        {
            ghost.Dispose();
        }
        foreach (var ghost in m_Pool)
        {
            ghost.Dispose();
        }
        ghosts.Clear();
        m_Pool.Clear();
        if (mamezou != null)
        {
            mamezou.Dispose();
            mamezou = null;
        }
        if (nusuttoMame != null)
        {
            nusuttoMame.Dispose();
            nusuttoMame = null;
        }
        m_Process = null;
    }

    #region Ghosts

    /// <summary>
    /// Pools one ghost for the start, one per cookie and one per gift holding a ghost.
    /// </summary>
    public void CreateAndPoolAllGhost(Action finished)
    {
        MapData data = m_MapManager.GetMapData();
        int count = 1 + data.CookiePos.Count;
        if (data.wrappingFruit != null)
        {
            foreach (var gift in data.wrappingFruit)
            {
                if (gift.cointain == -1)
                    count++;
            }
        }
        for (int i = 0; i < count; i++)
        {
            PoolGhost();
        }
        finished();
    }

    /// <summary>
    /// Spawns the next pooled ghost on the goal.
    /// </summary>
    public void CreateGhost(Action<EntityGhost> done)
    {
        CreateGhost(m_MapManager.GetGoal(), done);
    }

    public void CreateGhost(Cell cell, Action<EntityGhost> done)
    {
        if (m_Pool.Count == 0)
            PoolGhost();
        EntityGhost ghost = m_Pool[0];
        m_Pool.RemoveAt(0);

        ghost.Transform.SetParent(m_MapManager.root, false);
        ghost.SetPos(m_MapManager.GetPosByCell(cell));
        ghost.Travel(new Cell(cell.r, cell.c));
        ghost.GameObject.SetActive(true);
        ghosts.Add(ghost);

        if (GameManager.Instance.playerManager.pacman.powerCookieTurnLeft > 0)
        {
            ghost.Ijike();
            HUDManagerUI.Instance.CreateGhostIjikeStep(ghost);
        }
        done(ghost);
    }

    public bool HasGhostInGoal()
    {
        return m_MapManager.IsGoalHasGhost();
    }

    public void IjikeAllGhost()
    {
        foreach (var ghost in ghosts)
        {
            if (ghost.currentMotionState == MotionState.DEAD)
                continue;
            ghost.Ijike();
            HUDManagerUI.Instance.CreateGhostIjikeStep(ghost);
        }
    }

    public void DeIjikeAllGhost()
    {
        foreach (var ghost in ghosts)
        {
            if (ghost.currentMotionState != MotionState.IJIKE)
                continue;
            ghost.DeIjike();
            HUDManagerUI.Instance.HideGhostIjikeStep(ghost);
        }
        SoundManager.StopSoundLoop(SoundName.Sound_GhostIjike);
    }

    /// <summary>
    /// The number of spawned ghosts that are shown and not dead.
    /// </summary>
    public int GetGhostActive()
    {
        int count = 0;
        foreach (var ghost in ghosts)
        {
            if (ghost.GameObject.activeInHierarchy && ghost.currentMotionState != MotionState.DEAD)
                count++;
        }
        return count;
    }

    private void PoolGhost()
    {
        EntityGhost ghost = new EntityGhost(m_GhostColors[m_GhostCreated++ % m_GhostColors.Length]);
        ghost.CreateModel(() =>
        {
            ghost.GameObject.SetActive(false);
            ghost.Transform.SetParent(m_MapManager.root, false);
        });
        m_Pool.Add(ghost);
    }

    #endregion

    #region Mamezou and NusuttoMame

    public bool HasMamezou()
    {
        return m_MapManager.GetMamezou().Count > 0;
    }

    public bool HasNusuttoMame()
    {
        return m_MapManager.GetNusuttoMame().Count > 0;
    }

    /// <summary>
    /// Creates the Mamezou in the middle of the road of its first entry and lets it wander.
    /// </summary>
    public void CheckAndCreateMamezou(Action<EntityMamezou> done)
    {
        if (!HasMamezou())
        {
            done(null);
            return;
        }
        var data = m_MapManager.GetMamezou();
        mamezou = new EntityMamezou(CharacterType.Mamezou);
        mamezou.SetData(data);
        mamezou.CreateModel(() =>
        {
            mamezou.Transform.SetParent(m_MapManager.root, false);
            mamezou.SetPos(m_MapManager.GetWorldPosBlackChoCo(data[0].road));
            mamezou.Idle();
            done(mamezou);
        });
    }

    /// <summary>
    /// Creates the NusuttoMame, still hidden, on the cell of its first entry.
    /// </summary>
    public void CheckAndCreateNusuttoMame(Action<EntityNusuttoMame> done)
    {
        if (!HasNusuttoMame())
        {
            done(null);
            return;
        }
        var data = m_MapManager.GetNusuttoMame();
        nusuttoMame = new EntityNusuttoMame(CharacterType.NusuttoMame);
        nusuttoMame.SetData(data);
        nusuttoMame.CreateModel(() =>
        {
            nusuttoMame.Transform.SetParent(m_MapManager.root, false);
            nusuttoMame.SetPos(m_MapManager.GetPosByCell(data[0].cell));
            nusuttoMame.Travel(new Cell(data[0].cell.r, data[0].cell.c));
            done(nusuttoMame);
        });
    }

    #endregion

    #region Strategy

    /// <summary>
    /// True from the moment a move queue is set until the enemy turn ends.
    /// </summary>
    public bool HasStrategy()
    {
        return m_HasStrategy;
    }

    public void DoStrategyForGhosts()
    {
        m_StrategyHandler.Process();
    }

    public void SetProcessList(Queue<ProcessGhostHandler> list)
    {
        m_Process = list;
        m_HasStrategy = true;
    }

    public Queue<ProcessGhostHandler> GetProcess()
    {
        return m_Process;
    }

    /// <summary>
    /// The moves of this enemy turn, worked out now if they are not yet, so a preview matches the
    /// moves made.
    /// </summary>
    public Queue<ProcessGhostHandler> GetAllProcess()
    {
        if (!m_HasStrategy)
            DoStrategyForGhosts();
        return m_Process;
    }

    public void EndTurn()
    {
        m_HasStrategy = false;
    }

    #endregion
}
