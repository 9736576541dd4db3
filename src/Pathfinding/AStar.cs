using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// A* over the map cells with the eight neighbours, each step costing one. Whether a step is
    /// open is asked from the MapManager at each search, because walls change during play.
    /// </summary>
    public class AStar
    {
        private int m_RowCount;
        private int m_ColCount;
        private List<int[]> m_Path = new List<int[]>();

        /// <summary>
        /// Only the size is kept: the map values carry no walls.
        /// </summary>
        public void SetMap(int[,] map, int rowCount, int colCount)
        {
            m_RowCount = rowCount;
            m_ColCount = colCount;
        }

        /// <summary>
        /// Arrays are {r, c}. A step is open when it stays in the map, the map lets a ghost take it
        /// and the ghost has not travelled it. Returns false when the goal cannot be reached.
        /// </summary>
        public bool FindPath(int[] start, int[] goal, EntityGhost ghost)
        {
            m_Path.Clear();
            MapManager map = GameManager.Instance.battleManager.mapManager;
            int count = m_RowCount * m_ColCount;
            int[] cost = new int[count];
            int[] parent = new int[count];
            bool[] closed = new bool[count];
            for (int i = 0; i < count; i++)
            {
                cost[i] = int.MaxValue;
            }

            int startIndex = start[0] * m_ColCount + start[1];
            int goalIndex = goal[0] * m_ColCount + goal[1];
            List<int> open = new List<int>();
            cost[startIndex] = 0;
            parent[startIndex] = -1;
            open.Add(startIndex);

            while (open.Count > 0)
            {
                // The open cell with the lowest cost plus the diagonal distance to the goal.
                int best = 0;
                for (int i = 1; i < open.Count; i++)
                {
                    if (Score(open[i], cost, goal) < Score(open[best], cost, goal))
                        best = i;
                }
                int current = open[best];
                open.RemoveAt(best);
                if (current == goalIndex)
                {
                    for (int i = current; i != startIndex; i = parent[i])
                    {
                        m_Path.Insert(0, new int[] { i / m_ColCount, i % m_ColCount });
                    }
                    return true;
                }
                closed[current] = true;

                Cell from = new Cell(current / m_ColCount, current % m_ColCount);
                for (int dr = -1; dr <= 1; dr++)
                {
                    for (int dc = -1; dc <= 1; dc++)
                    {
                        int r = from.r + dr;
                        int c = from.c + dc;
                        if ((dr == 0 && dc == 0) || !map.IsInMap(r, c))
                            continue;
                        int next = r * m_ColCount + c;
                        if (closed[next] || cost[current] + 1 >= cost[next])
                            continue;
                        Cell to = new Cell(r, c);
                        if (!map.IsCellGhostCanMove(from, to) || ghost.IsCellTraveled(to, from))
                            continue;
                        if (cost[next] == int.MaxValue)
                            open.Add(next);
                        cost[next] = cost[current] + 1;
                        parent[next] = current;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The steps after the start up to the goal; empty when the last search found no path.
        /// </summary>
        public List<int[]> CellsFromPath()
        {
            return m_Path;
        }

        private int Score(int index, int[] cost, int[] goal)
        {
            int r = index / m_ColCount;
            int c = index % m_ColCount;
            return cost[index] + Mathf.Max(Mathf.Abs(goal[0] - r), Mathf.Abs(goal[1] - c));
        }
    }
}
