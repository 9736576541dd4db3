/*
 * Camera state that recentres on the player. While the camera is idle, CheckCondition reports when
 * a point 2.4 units ahead of the player, in its direction of travel, lies near or past the
 * viewport edges. Enter then gets a target over the player from PreparePan. Update eases toward
 * that target each frame and sets the camera back to Idle on arrival.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraAutoPan : CameraBaseState
{
    public CameraAutoPan(PanCamera camera) : base(camera)
    {
    }

    private Vector3 m_target { get; set; }

    public override void Enter(params object[] args)
    {
        base.Enter(args);
        EntityPacman pacman = GameManager.Instance.playerManager.pacman;
        Vector3 delta = m_Camera.myTransform.position - pacman.Position;
        delta.z = 0;
        m_target = m_Camera.PreparePan(delta);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();
        // Each frame the camera moves a fixed share of the remaining gap, deltaTime times
        // panSpeed, so it slows near the target and stops at the 0.01 threshold. For example,
        // panSpeed 5 at 60 fps moves it about 8% of the gap per frame.
        if (Vector3.Distance(m_Camera.myTransform.position, m_target) > 0.01)
        {
            m_Camera.myTransform.position = Vector3.Lerp(m_Camera.myTransform.position, m_target, Time.deltaTime * m_Camera.panSpeed);
        }
        else
        {
            FinishedPan();
        }
    }

    /// <summary>
    /// Finisheds the pan.
    /// </summary>
    private void FinishedPan()
    {
        m_Camera.ChangeState(CameraState.Idle);
    }

    /// <summary>
    /// Checks the condition.
    /// </summary>
    /// <returns><c>true</c>, if condition was checked, <c>false</c> otherwise.</returns>
    public override bool CheckCondition()
    {
        if (m_Camera.stateManager.curstate != CameraState.Idle)
        {
            return false;
        }
        EntityPacman pacman = GameManager.Instance.playerManager.pacman;
        List<Vector3> points = Get4Point(pacman, 2.4f);
        foreach (Vector3 point in points)
        {
            Vector3 vec = m_Camera.GetCamera().WorldToViewportPoint(point);
            // Viewport coordinates run from 0 to 1. The margins are uneven: a look-ahead point in
            // the bottom 15% or the top 10% also triggers a pan.
            if ((vec.x <= 0.01f || vec.x >= 0.98f || vec.y <= 0.15f || vec.y >= 0.90f))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Get4s the point.
    /// </summary>
    /// <returns>The point.</returns>
    /// <param name="pacman">Pacman.</param>
    /// <param name="length">Length.</param>
    private List<Vector3> Get4Point(EntityPacman pacman, float length)
    {
        List<Vector3> results = new List<Vector3>();
        // The direction comes from the last and previous cells, and a falling row index maps to
        // up. If both cells are equal the list is empty and CheckCondition returns false.
        if (pacman.lastCell.c > pacman.previousCell.c)
        {
            results.Add(Vector3.right * length + pacman.Position);
        }
        if (pacman.lastCell.c < pacman.previousCell.c)
        {
            results.Add(Vector3.left * length + pacman.Position);
        }
        if (pacman.lastCell.r < pacman.previousCell.r)
        {
            results.Add(Vector3.up * length + pacman.Position);
        }
        if (pacman.lastCell.r > pacman.previousCell.r)
        {
            results.Add(Vector3.down * length + pacman.Position);
        }
        return results;
    }
}
