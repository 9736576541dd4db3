using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites shown at positions on the board, their objects made once under the board's root and
/// reused from one showing to the next.
/// </summary>
public class SpriteMarks
{
    private readonly string m_Name;
    private readonly int m_SortingOrder;
    private List<SpriteRenderer> m_Marks = new List<SpriteRenderer>();

    public SpriteMarks(string name, int sortingOrder)
    {
        m_Name = name;
        m_SortingOrder = sortingOrder;
    }

    public void Show(List<Vector3> positions, Sprite sprite)
    {
        Hide();
        for (int i = 0; i < positions.Count; i++)
        {
            if (i == m_Marks.Count)
            {
                GameObject go = new GameObject(m_Name);
                go.transform.SetParent(GameManager.Instance.battleManager.mapManager.root, false);
                m_Marks.Add(go.AddComponent<SpriteRenderer>());
                m_Marks[i].sortingOrder = m_SortingOrder;
            }
            m_Marks[i].sprite = sprite;
            m_Marks[i].transform.position = positions[i];
            m_Marks[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Safe when nothing shows, and after the board, with the marks on it, has been destroyed.
    /// </summary>
    public void Hide()
    {
        foreach (var mark in m_Marks)
        {
            if (mark != null)
                mark.gameObject.SetActive(false);
        }
    }

    public void Dispose()
    {
        foreach (var mark in m_Marks)
        {
            if (mark != null)
                Object.Destroy(mark.gameObject);
        }
        m_Marks.Clear();
    }
}
