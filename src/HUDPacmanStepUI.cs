/*
 * Pacman's balloon showing stepLeft. It refreshes its text on OnPacmanStepUpdate and picks its
 * corner again on pacman's OnFinishedMove, subscribing in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;

public class HUDPacmanStepUI : HUDStepUI
{
    protected override void Start()
    {
        base.Start();
        GameManager.Instance.playerManager.OnPacmanStepUpdate += OnChangeStep;
        GameManager.Instance.playerManager.pacman.OnFinishedMove += OnFinishedMove;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameManager.Instance.playerManager.OnPacmanStepUpdate -= OnChangeStep;
        // The pacman may already be null at teardown, so its event is detached only when it
        // exists.
        if (GameManager.Instance.playerManager.pacman != null)
        {
            GameManager.Instance.playerManager.pacman.OnFinishedMove -= OnFinishedMove;
        }
    }

    protected override void OnChangeStep()
    {
        base.OnChangeStep();
        lblText.text = GameManager.Instance.playerManager.stepLeft.ToString();
    }

    protected void OnFinishedMove(EntityCharacter character)
    {
        base.OnFinishedMove();
    }
}
