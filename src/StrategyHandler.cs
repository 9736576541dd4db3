/*
 * Chooses each ghost's next grid cell once per step and hands the results to EnemyManager as a
 * queue. Pink ghosts chase the pacman. Blue ghosts chase the pacman when it is adjacent and fruit
 * otherwise. Green ghosts wander randomly when the pacman is adjacent and chase it otherwise.
 * Purple ghosts wander. Chasing uses A* on the map grid, and a ghost takes only the first step of
 * the path. Cells chosen earlier in a pass count as taken when later random moves are picked, so
 * two ghosts in one pass do not pick the same random cell.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using Pathfinding;

public class StrategyHandler
{
    private PlayerManager m_PlayerManager;

    private EnemyManager m_EnemyManager;

    private MapManager m_MapManager;

    /// <summary>
    /// Holds the pass's choices in ghost order. IsGhostCanMove reads it while it is being filled,
    /// so only ghosts handled earlier in the same pass block a cell.
    /// </summary>
    private Queue<ProcessGhostHandler> m_ghostHandlerList = new Queue<ProcessGhostHandler>();

    private AStar m_AStar;

    public StrategyHandler(EnemyManager enemyManager)
    {
        m_EnemyManager = enemyManager;
        m_PlayerManager = GameManager.Instance.playerManager;
        // The grid is handed to A* once here, from the map manager present at construction, so
        // GameManager's player manager and map manager must exist before this object is built.
        m_AStar = new AStar();
        m_MapManager = GameManager.Instance.battleManager.mapManager;

        m_AStar.SetMap(m_MapManager.mapValue, m_MapManager.rowCount, m_MapManager.colCount);
    }

    public void Process()
    {
        // Clearing must come first, or choices from the previous pass would still block cells in
        // IsGhostCanMove.
        m_ghostHandlerList.Clear();

        foreach (var ghost in m_EnemyManager.ghosts)
        {
            // Skipped ghosts get no entry in the queue for this pass.
            if (ghost.skipUpdate)
                continue;

            Cell nextCell;
            switch (ghost.characterType)
            {
                case CharacterType.PinkGhost:
                    nextCell = GetCellChasePacman(ghost);
                    break;
                case CharacterType.BlueGhost:
                    // Adjacency counts the 8 neighbors and the same cell. Ghost (3,4) with the
                    // pacman at (4,5) is adjacent, but with the pacman at (3,6) it is not.
                    if (IsNearestPacman(ghost.lastCell))
                        nextCell = GetCellChasePacman(ghost);
                    else
                        nextCell = GetCellChaseFruit(ghost);
                    break;
                case CharacterType.GreenGhost:
                    if (IsNearestPacman(ghost.lastCell))
                        nextCell = GetRandomCell(ghost);
                    else
                        nextCell = GetCellChasePacman(ghost);
                    break;

                case CharacterType.PurpleGhost:
                    nextCell = GetRandomCell(ghost);
                    break;
                default:
                    // Other ghost types stay on their current cell.
                    nextCell = ghost.lastCell;
                    break;
            }

            m_ghostHandlerList.Enqueue(new ProcessGhostHandler(ghost, nextCell));
        }

        m_EnemyManager.SetProcessList(m_ghostHandlerList);
    }

    private Cell GetCellChaseFruit(EntityGhost ghost)
    {
        // indexChaseFruit is kept on the ghost between passes. -1 means start at the first fruit,
        // -2 means give up and wander, and any other value is an index into this list.
        var fruitList = m_MapManager.GetFruits().Values.ToList();

        bool found = false;
        var fruitsNoBarrierJellyItems = m_MapManager.GetFruitsNoBarrierJellyItem();
        
        if (ghost.indexChaseFruit == -1)
            ghost.indexChaseFruit = 0;

        // An index left past the end, for example after fruits were eaten, switches the ghost to
        // wandering.
        if (ghost.indexChaseFruit >= fruitList.Count)
        {
            found = false;
            ghost.indexChaseFruit = -2;
        }

        if (fruitList.Count <= 0 || ghost.indexChaseFruit == -2)
            return GetRandomCell(ghost);        

        var curCell = ghost.lastCell;
        var goalCell = fruitList[ghost.indexChaseFruit];

        // When every fruit is covered by barrier jelly, found stays false and the ghost wanders.
        if (fruitsNoBarrierJellyItems.Count > 0)
        {
            // If the ghost already stands on its goal, or the goal is under barrier jelly, the
            // search moves forward only. With fruits [A,B,C], index 0 and the ghost on A, B being
            // covered and C free gives index 2 and goal C. If no later fruit is free, the ghost
            // gives up with -2.
            if (curCell.IsSame(goalCell) || m_MapManager.IsCellContantBarrierJelly(fruitList[ghost.indexChaseFruit]))
            {
                if (fruitList.Count <= 1)
                {
                    found = false;
                    ghost.indexChaseFruit = -2;
                }
                else
                {
                    for (int i = ghost.indexChaseFruit + 1; i < fruitList.Count; i++)
                    {
                        if (!m_MapManager.IsCellContantBarrierJelly(fruitList[i]))
                        {
                            ghost.indexChaseFruit = i;
                            goalCell = fruitList[ghost.indexChaseFruit];
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        found = false;
                        ghost.indexChaseFruit = -2;
                    }
                }
            }
            else
            {
                found = true;
            }
        }
        
        if (found)
        {
            var nextCell = new Cell(curCell.r, curCell.c);
            // The path is taken to exclude the start cell, since path[0] is used as the single
            // next step. When no path is found, the ghost wanders instead.
            m_AStar.FindPath(new int[] { curCell.r, curCell.c }, new int[] { goalCell.r, goalCell.c }, ghost);
            var path = m_AStar.CellsFromPath();

            if (path == null || path.Count == 0)
                return GetRandomCell(ghost);

            var run = path[0];
            nextCell.r = run[0];
            nextCell.c = run[1];

            return nextCell;
        }
        else
        {
            return GetRandomCell(ghost);
        }
    }

    private Cell GetCellChasePacman(EntityGhost ghost)
    {        
        Cell curCell = ghost.lastCell;
        // A new Cell is built so that filling in the step does not change the ghost's lastCell.
        Cell nextCell = new Cell(curCell.r, curCell.c);        
        m_AStar.FindPath(new int[]{ curCell.r, curCell.c }, new int[]{ m_PlayerManager.pacman.lastCell.r, m_PlayerManager.pacman.lastCell.c }, ghost);
        var path = m_AStar.CellsFromPath();

        if (path == null || path.Count == 0)
            return GetRandomCell(ghost);

        var run = path[0];
        nextCell.r = run[0];
        nextCell.c = run[1];

        return nextCell;
    }

    Cell GetRandomCell(EntityGhost ghost)
    {
        Cell cell = ghost.lastCell;

        return GetRandomNexCell(cell, ghost);
    }

    /// <summary>
    /// 随机生成移动
    /// </summary>
    /// <param name="curCell"></param>
    /// <param name="character"></param>
    /// <returns></returns>
    public  Cell GetRandomNexCell(Cell curCell, EntityCharacter character)
    {
        // Looks at the 8 neighbors, keeps those inside the map that IsGhostCanMove accepts, and
        // picks one uniformly. With no candidate, the ghost stays where it is.
        Cell cell = new Cell(curCell.r, curCell.c);
        List<Cell> next = new List<Cell>();

        for (int i = -1; i <= 1; i++)
        {            
            for (int j = -1; j <= 1; j++)
            {
                if (i == 0 && j == 0)
                    continue;

                int r = curCell.r + i;
                int c = curCell.c + j;

                if (GameManager.Instance.battleManager.mapManager.IsInMap(r, c))
                {
                    cell = new Cell(r, c);

                    if (IsGhostCanMove(character, curCell, cell))
                    {
                        next.Add(cell);
                    }                    
                }
            }
        }

        if (next.Count == 0)
            return curCell;

        // The integer Random.Range excludes its maximum, so with 3 candidates the index is 0, 1 or
        // 2.
        var index = Random.Range(0, next.Count);
        return next[index];
    }

    /// <summary>
    /// Random step for a moving fruit. It skips neighbors that hold the pacman and the previous
    /// cell, so it does not step straight back, and movement is checked from the character's
    /// lastCell. Because it is static, it does not look at ghost choices.
    /// </summary>
    public static Cell GetRandomNexCellForMouseFruit(Cell curCell,Cell previousCell, EntityCharacter character)
    {
        Cell cell = new Cell(curCell.r, curCell.c);
        List<Cell> next = new List<Cell>();

        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if (i == 0 && j == 0)
                    continue;

                int r = curCell.r + i;
                int c = curCell.c + j;

                if (GameManager.Instance.battleManager.mapManager.IsInMap(r, c))
                {
                    cell = new Cell(r, c);

                    if (!GameManager.Instance.battleManager.mapManager.IsCellContantPacman(cell) && GameManager.Instance.battleManager.mapManager.IsCellCanMove(character.lastCell, cell) && !cell.IsSame(previousCell))
                    {

                        next.Add(cell);
                    }
                }
            }
        }

        if (next.Count == 0)
        {
            Debug.Log("***** no way");
            return curCell;
        }
        

        var index = Random.Range(0, next.Count);
        return next[index];
    }

    private bool IsNearestPacman(Cell cell)
    {
        Cell p = m_PlayerManager.pacman.lastCell;
        if (Mathf.Abs(cell.r - p.r) <= 1 && Mathf.Abs(cell.c - p.c) <= 1)
            return true;

        return false;
    }

    public bool IsGhostCanMove(EntityCharacter character, Cell fromCell, Cell nextCell)
    {
        // All three must hold: the map allows a ghost to go from fromCell to nextCell, the
        // character's IsCellTraveled does not report this move, and no ghost queued earlier in
        // this pass already chose nextCell.
        if (GameManager.Instance.battleManager.mapManager.IsCellGhostCanMove(fromCell, nextCell) &&
            !character.IsCellTraveled(nextCell, fromCell) &&
            m_ghostHandlerList.FirstOrDefault(p => p.nextCell.IsSame(nextCell)) == null)
            return true;

	    return false;
    }
}
