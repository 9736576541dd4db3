using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks the cells the ghosts will move to.
/// </summary>
public class EnenyMarkReview
{
    private Sprite m_Sprite;
    private List<GameObject> m_Marks = new List<GameObject>();

    public void ShowMark(List<Cell> cells)
    {
        HideMark();
        MapManager mapManager = GameManager.Instance.battleManager.mapManager;
        if (m_Sprite == null)
            m_Sprite = Sprite.Create(new Texture2D(100, 100) { name = "Mark" }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        for (int i = 0; i < cells.Count; i++)
        {
            if (i == m_Marks.Count)
            {
                GameObject go = new GameObject("Mark");
                SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
                sprite.sprite = m_Sprite;
                sprite.sortingOrder = 2;
                go.transform.SetParent(mapManager.root, false);
                m_Marks.Add(go);
            }
            m_Marks[i].transform.position = mapManager.GetPosByCell(cells[i]);
            m_Marks[i].SetActive(true);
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
