/*
 * Collects the positions of the map's fruit objects that still exist and are active, and shows the
 * first LightFruits sprite at each through one SpriteMarks.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While the player presses, lights the fruits still on the board.
/// </summary>
public class LightFruitManager
{
    private SpriteMarks m_Lights = new SpriteMarks("LightFruit", 3);

    public void Show()
    {
        List<Vector3> positions = new List<Vector3>();
        foreach (var fruit in GameManager.Instance.battleManager.mapManager.fruitObjects.Values)
        {
            // Null entries and objects inactive in the hierarchy get no light.
            if (fruit != null && fruit.activeInHierarchy)
                positions.Add(fruit.transform.position);
        }
        m_Lights.Show(positions, SpriteConstant.Instance.LightFruits[0]);
    }

    public void Hide()
    {
        m_Lights.Hide();
    }

    public void Dispose()
    {
        m_Lights.Dispose();
    }
}
