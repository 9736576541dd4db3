using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While the player presses, marks the neighbour cells the hero may move to.
/// </summary>
public class PointMarkManager : MonoBehaviour
{
    private MapManager m_MapManager;
    private SpriteMarks m_Marks = new SpriteMarks("Mark", 2);

    public void Init()
    {
        m_MapManager = GameManager.Instance.battleManager.mapManager;
    }

    /// <summary>
    /// A cell is marked when a tap on it would move the hero (the rule of PlayerTurn.OnTouch).
    /// </summary>
    public void ShowMark(Cell center)
    {
        EntityPacman pacman = GameManager.Instance.playerManager.pacman;
        List<Vector3> positions = new List<Vector3>();
        for (int r = center.r - 1; r <= center.r + 1; r++)
        {
            for (int c = center.c - 1; c <= center.c + 1; c++)
            {
                Cell cell = new Cell(r, c);
                if (m_MapManager.IsInMap(r, c) && Utility.CheckCellConnect(pacman.lastCell, cell) && !pacman.IsCellTraveled(cell)
                    && m_MapManager.IsCellCanMove(pacman.lastCell, cell))
                    positions.Add(m_MapManager.GetPosByCell(cell));
            }
        }
        m_Marks.Show(positions, SpriteConstant.Instance.DotBlue);
    }

    public void HideMark()
    {
        m_Marks.Hide();
    }
}
