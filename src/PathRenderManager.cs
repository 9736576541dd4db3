using UnityEngine;

/// <summary>
/// Draws the road the hero has walked: each walk leaves a thin "Path" segment on the board from
/// where it began to where it ended. Other characters draw nothing.
/// </summary>
public class PathRenderManager
{
    private EntityCharacter m_Owner;
    private Vector3 m_Start;
    private Transform m_Segment;

    public PathRenderManager(EntityCharacter owner)
    {
        m_Owner = owner;
    }

    public void BeginDrawPath(Vector3 target)
    {
        if (m_Owner.characterType != CharacterType.Pacman)
            return;
        GameObject go = new GameObject("Path");
        SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
        sprite.sprite = SpriteConstant.Instance.DotGreen;
        sprite.sortingOrder = 2;
        go.transform.SetParent(GameManager.Instance.battleManager.mapManager.root, false);
        m_Segment = go.transform;
        m_Start = m_Owner.Position;
        Stretch(m_Owner.Position);
    }

    public void UpdatePath()
    {
        if (m_Segment != null)
            Stretch(m_Owner.Position);
    }

    public void EndDrawPath(Vector3 target)
    {
        if (m_Segment != null)
            Stretch(target);
        m_Segment = null;
    }

    /// <summary>
    /// Lays the segment from the start of the walk to end; the 1-unit sprite is scaled to the
    /// length.
    /// </summary>
    private void Stretch(Vector3 end)
    {
        Vector3 d = end - m_Start;
        d.z = 0;
        m_Segment.position = new Vector3((m_Start.x + end.x) / 2, (m_Start.y + end.y) / 2, 0.1f);
        m_Segment.rotation = Quaternion.AngleAxis(Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg, Vector3.forward);
        m_Segment.localScale = new Vector3(d.magnitude, 0.1f, 1);
    }
}
