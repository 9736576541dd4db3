/*
 * Moves a UI element back and forth between its starting anchored position and a target on linear
 * tweens that ignore the time scale. Each arrival at the target raises an event that other
 * components listen to.
 */
using DG.Tweening;
using UnityEngine;
using System;
using UnityEngine.UI;

public class MovementObject : MonoBehaviour {

    public UnityEngine.Vector3 targetPos;
    public float time;
    public float delay;
    public float delay2;
    public float delayEnd;
    public bool loop = true;
    public event Action OnMoveTargetComplete;
    /// <summary>
    /// Captured from the anchored position in Start, so it is the return point for every loop.
    /// </summary>
    private Vector3 startPos;

    public bool Open;
    private RectTransform rect;

    void Start () {

        // When Open is false nothing is set up, and rect stays unassigned.
        if (Open == false)
        {
            return;
        }

        rect = this.GetComponent<RectTransform>();
        startPos = rect.anchoredPosition;

        // DOKill cancels any tween still running on this rect before a new one starts, so two
        // moves never fight. Each hop below does the same.
        rect.DOKill();
        // SetUpdate(true) makes the tween run on unscaled time, so it keeps moving while the
        // game's time scale is zero.
        rect.DOAnchorPos(targetPos, time).SetDelay(delay).SetUpdate(true).SetEase(Ease.Linear).OnComplete(CompletedMoveTarget);
    }

    public void CompletedMoveTarget()
    {
        // Cycle: wait delay, then move to target. Wait delayEnd, then move back to start. Wait
        // delay2, then move to target, and repeat. With loop false the element stays at the target
        // and the event is not raised.
        if (loop)
        {
            rect.DOKill();
            rect.DOAnchorPos(startPos, time).SetDelay(delayEnd).SetUpdate(true).SetEase(Ease.Linear).OnComplete(CompletedMoveStart);

            if (OnMoveTargetComplete != null)
                OnMoveTargetComplete();
        }
    }

    public void CompletedMoveStart()
    {
        if (loop)
        {
            rect.DOKill();
            rect.DOAnchorPos(targetPos, time).SetDelay(delay2).SetUpdate(true).SetEase(Ease.Linear).OnComplete(CompletedMoveTarget);
        }
    }

}
