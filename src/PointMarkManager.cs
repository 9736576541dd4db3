using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While the player presses, marks the neighbour cells the hero may move to.
/// </summary>
public class PointMarkManager : MonoBehaviour
{
    private MapManager m_MapManager;
    private Sprite m_Sprite;
    private List<GameObject> m_Marks = new List<GameObject>();

    public void Init()
    {
        m_MapManager = GameManager.Instance.battleManager.mapManager;
        m_Sprite = Sprite.Create(new Texture2D(100, 100) { name = "Mark" }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// A cell is marked when a tap on it would move the hero (the rule of PlayerTurn.OnTouch).
    /// </summary>
    public void ShowMark(Cell center)
    {
        HideMark();
        EntityPacman pacman = GameManager.Instance.playerManager.pacman;
        int used = 0;
        for (int r = center.r - 1; r <= center.r + 1; r++)
        {
            for (int c = center.c - 1; c <= center.c + 1; c++)
            {
                if (!m_MapManager.IsInMap(r, c))
                    continue;
                Cell cell = new Cell(r, c);
                if (!Utility.CheckCellConnect(pacman.lastCell, cell) || pacman.IsCellTraveled(cell)
                    || !m_MapManager.IsCellCanMove(pacman.lastCell, cell))
                    continue;

                if (used == m_Marks.Count)
                {
                    GameObject go = new GameObject("Mark");
                    SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
                    sprite.sprite = m_Sprite;
                    sprite.sortingOrder = 2;
                    go.transform.SetParent(m_MapManager.root, false);
                    m_Marks.Add(go);
                }
                m_Marks[used].transform.position = m_MapManager.GetPosByCell(cell);
                m_Marks[used].SetActive(true);
                used++;
            }
        }
    }

    public void HideMark()
    {
        foreach (var mark in m_Marks)
        {
            if (mark != null)
                mark.SetActive(false);
        }
    }
}
