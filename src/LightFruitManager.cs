using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While the player presses, lights the fruits still on the board.
/// </summary>
public class LightFruitManager
{
    private List<GameObject> m_Lights = new List<GameObject>();

    public void Show()
    {
        Hide();
        MapManager mapManager = GameManager.Instance.battleManager.mapManager;
        int used = 0;
        foreach (var fruit in mapManager.fruitObjects.Values)
        {
            if (fruit == null || !fruit.activeInHierarchy)
                continue;
            if (used == m_Lights.Count)
            {
                GameObject go = new GameObject("LightFruit");
                SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
                Sprite[] lights = SpriteConstant.Instance != null ? SpriteConstant.Instance.LightFruits : null;
                sprite.sprite = lights != null && lights.Length > 0 ? lights[0]
                    : Sprite.Create(new Texture2D(100, 100) { name = "LightFruit" }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
                sprite.sortingOrder = 3;
                go.transform.SetParent(mapManager.root, false);
                m_Lights.Add(go);
            }
            m_Lights[used].transform.position = fruit.transform.position;
            m_Lights[used].SetActive(true);
            used++;
        }
    }

    public void Hide()
    {
        foreach (var light in m_Lights)
        {
            if (light != null)
                light.SetActive(false);
        }
    }

    public void Dispose()
    {
        foreach (var light in m_Lights)
        {
            if (light != null)
                GameObject.Destroy(light);
        }
        m_Lights.Clear();
    }
}
