/*
 * Balloon that tracks a character every frame. It picks one of four corners, with a matching
 * sprite and offset, from the character's last cell. Subclasses fill the text through OnChangeStep
 * and call OnFinishedMove after moves.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDStepUI : HUDFollowUI
{
    public Sprite[] spriteBallon;
    public Text lblText;

    /// <summary>
    /// Order matters: each value's int is its index into spriteBallon.
    /// </summary>
    public enum StepTurn
    {
        TopLeft,
        TopRight,
        BotomLeft,
        BotomRight
    }

    private StepTurn m_StepTurn;

   
    private Image m_Image;

    public override void Show()
    {
        ChangeStepTurn();
        UpdatePos();
        base.Show();
    }

    public override void SetFollow(EntityCharacter character)
    {
        // The Image is cached before ChangeStepTurn, which assigns its sprite.
        m_Image = gameObject.GetComponent<Image>();
        base.SetFollow(character);
        ChangeStepTurn();
        OnChangeStep();
    }

    protected override void Update()
    {
        // Skips frames until rectTransform exists.
        if (rectTransform == null)
        {
            return;
        }
        base.Update();
        UpdatePos();
    }

    protected virtual Vector3 GetOffset()
    {
        switch (m_StepTurn)
        {
            case StepTurn.TopLeft:
                return OffsetTopLeft;
            case StepTurn.TopRight:
                return OffestTopRight;
            case StepTurn.BotomLeft:
                return OffsetBottomLeft;
            case StepTurn.BotomRight:
                return OffestBottomRight;
        }
        return Vector3.zero;
    }

    private void UpdatePos()
    {
        Vector3 pos = GetRectPosOfCharacter();
        rectTransform.anchoredPosition = pos + GetOffset();
    }

    /// <summary>
    /// Defaults to TopLeft. Column 0 switches to a right variant and row 0 to a bottom variant,
    /// while the last column or row keeps the default. Cell r=0, c=0 gives BotomRight, sprite index
    /// 3; r=5, c=0 on a map with more than six rows gives TopRight, index 1.
    /// </summary>
    private void ChangeStepTurn()
    {
        Cell lastCell = m_Character.lastCell;

        bool isTop = true;
        bool isRight = true;

        if (lastCell.c == 0)
        {
            isRight = false;
        }
        if (lastCell.c == GameManager.Instance.battleManager.mapManager.colCount - 1)
        {
            isRight = true;
        }
        if (lastCell.r == 0)
        {
            isTop = false;
        }
        if (lastCell.r == GameManager.Instance.battleManager.mapManager.rowCount - 1)
        {
            isTop = true;
        }

        if (isTop)
        {
            if (isRight)
            {
                m_StepTurn = StepTurn.TopLeft;
            }
            else
            {
                m_StepTurn = StepTurn.TopRight;
            }
        }
        else
        {
            if (isRight)
            {
                m_StepTurn = StepTurn.BotomLeft;
            }
            else
            {
                m_StepTurn = StepTurn.BotomRight;
            }
        }
        m_Image.sprite = spriteBallon[(int)m_StepTurn];
    }

    protected virtual void OnFinishedMove()
    {
        ChangeStepTurn();
    }

    protected virtual void OnChangeStep()
    {
    }
}
