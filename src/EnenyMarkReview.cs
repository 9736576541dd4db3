/*
 * Turns the given cells into map world positions and shows a pink dot at each through one
 * SpriteMarks, which HideMark clears again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks the cells the ghosts will move to.
/// </summary>
public class EnenyMarkReview
{
    private SpriteMarks m_Marks = new SpriteMarks("EnemyMark", 2);

    public void ShowMark(List<Cell> cells)
    {
        MapManager mapManager = GameManager.Instance.battleManager.mapManager;
        List<Vector3> positions = new List<Vector3>();
        foreach (var cell in cells)
        {
            positions.Add(mapManager.GetPosByCell(cell));
        }
        m_Marks.Show(positions, SpriteConstant.Instance.DotPink);
    }

    public void HideMark()
    {
        m_Marks.Hide();
    }
}
