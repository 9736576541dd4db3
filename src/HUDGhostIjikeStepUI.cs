/*
 * Balloon over a ghost that shows pacman's powerCookieTurnLeft. SetFollow places it at once, and
 * each global "OnPlayerTurnEnd" event reruns the corner choice and refreshes the text.
 */
using UnityEngine;
using Mogo.Util;

public class HUDGhostIjikeStepUI : HUDStepUI
{
    public override void SetFollow(EntityCharacter character)
    {
        base.SetFollow(character);
        Vector3 pos = GetRectPosOfCharacter();
        rectTransform.anchoredPosition = pos + GetOffset();
    }

    protected override void Start()
    {
        base.Start();
        // Subscribed in Start and removed in OnDestroy with the same key and handler.
        EventDispatcher.AddEventListener("OnPlayerTurnEnd", OnFinishedMove);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventDispatcher.RemoveEventListener("OnPlayerTurnEnd", OnFinishedMove);
    }

    protected override void OnFinishedMove()
    {
        base.OnFinishedMove();
        OnChangeStep();
    }

    protected override void OnChangeStep()
    {
        base.OnChangeStep();
        lblText.text = GameManager.Instance.playerManager.pacman.powerCookieTurnLeft.ToString();
    }
}
