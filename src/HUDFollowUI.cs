/*
 * Base for HUD elements that sit over a character. Init caches the parent RectTransform, SetFollow
 * stores the character, and GetRectPosOfCharacter maps the character's world position through the
 * main camera into parent-rect coordinates, so both Init and SetFollow must run before it.
 */
using UnityEngine;

public class HUDFollowUI : UIBase
{
    public Vector3 OffsetTopLeft;
    public Vector3 OffestTopRight;
    public Vector3 OffsetBottomLeft;
    public Vector3 OffestBottomRight;

    protected EntityCharacter m_Character;
    protected RectTransform m_ParentRect;

    public override void Init()
    {
        base.Init();
        m_ParentRect = transform.parent.GetComponent<RectTransform>();
    }

    public virtual void SetFollow(EntityCharacter character)
    {
        m_Character = character;
    }

    protected virtual void Update()
    {
    }

    protected Vector3 GetRectPosOfCharacter()
    {
        return Utility.WorldPosToPosOfRect(Camera.main, m_ParentRect, m_Character.Position);
    }
}
