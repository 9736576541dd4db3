/*
 * Label that shows the player's remaining steps. It refreshes on each PlayerTurn event and on the
 * player manager's step-update event. Init must be called to subscribe and draw the first value,
 * and OnDestroy undoes both subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using Mogo.Util;

public class BoxCount : MonoBehaviour
{
    public Text lblCount;

    public void Init()
    {
        EventDispatcher.AddEventListener("PlayerTurn", UpdateStep);
        if (GameManager.Instance.playerManager != null)
        {
            GameManager.Instance.playerManager.OnPacmanStepUpdate += UpdateStep;
        }

        UpdateStep();
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveEventListener("PlayerTurn", UpdateStep);
        if (GameManager.Instance.playerManager != null)
        {
            GameManager.Instance.playerManager.OnPacmanStepUpdate -= UpdateStep;
        }
    }

    private void UpdateStep()
    {
        lblCount.text = GameManager.Instance.playerManager.stepLeft.ToString();
    }
}
