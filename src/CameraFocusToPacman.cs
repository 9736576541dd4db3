/*
 * Camera state that moves from the current position to a target over the player, taken from
 * PreparePan, at about 10 units per second. It triggers the go panel at most once, when the camera
 * comes within 2 units. Once within 0.01 units, it calls the camera's FinishedViewMap on each
 * Update.
 */
using UnityEngine;
using Mogo.Util;

public class CameraFocusToPacman : CameraBaseState
{
    private Vector3 m_target;
    private float m_Timer;
    private Vector3 m_BeginPos;
    private bool m_bShowGoPanel;

    public CameraFocusToPacman(PanCamera camera) : base(camera)
    {
    }

    public override void Enter(params object[] args)
    {
        base.Enter(args);
        EntityPacman pacman = GameManager.Instance.playerManager.pacman;
        // If either is missing, the previous target, start position and timer are left as they
        // were.
        if (m_Camera == null || pacman == null)
        {
            return;
        }
        m_bShowGoPanel = false;
        Vector3 delta = m_Camera.myTransform.position - pacman.Position;
        delta.z = 0;
        m_target = m_Camera.PreparePan(delta);
        m_BeginPos = m_Camera.transform.position;
        m_Timer = Time.time;
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();
        UpdatePos();
    }

    private bool UpdatePos()
    {
        float distanceToTarget = Vector3.Distance(m_Camera.myTransform.position, m_target);
        if (distanceToTarget <= 2)
        {
            ShowGoPanel();
        }
        if (distanceToTarget > 0.01)
        {
            float distance = Vector3.Distance(m_BeginPos, m_target);
            // Same timing as the map tour: elapsed seconds times 10 over the distance, with Lerp
            // clamping progress at 1.
            float time = (Time.time - m_Timer) * 10f;

            float f = time / distance;
            m_Camera.myTransform.position = Vector3.Lerp(m_BeginPos, m_target, f);
            return true;
        }
        else
        {
            m_Camera.FinishedViewMap();
        }
        return false;
    }

    private void ShowGoPanel()
    {
        if (m_bShowGoPanel)
        {
            return;
        }
        m_bShowGoPanel = true;
        // The event fires only when IsFixed is false; m_bShowGoPanel blocks repeats in both cases.
        if (!GameManager.Instance.battleManager.mapManager.IsFixed())
        {
            EventDispatcher.TriggerEvent("PlayGoPanel");
        }
    }
}
