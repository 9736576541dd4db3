/*
 * Keeps one state object per CameraState, all built on the same PanCamera. Update is forwarded to
 * the current state, and each switch exits the old state before entering the new one with its
 * arguments.
 */
using System.Collections.Generic;

/// <summary>
/// Keeps one camera state active. A state is entered only if its CheckCondition allows it.
/// </summary>
public class CameraStateManager
{
    /// <summary>
    /// None has no entry, so Update does nothing before the first successful ChangeStatus.
    /// </summary>
    public CameraState curstate = CameraState.None;
    protected Dictionary<CameraState, CameraBaseState> m_theFSM;

    public CameraStateManager(PanCamera camera)
    {
        m_theFSM = new Dictionary<CameraState, CameraBaseState>();
        m_theFSM[CameraState.Idle] = new CameraBaseState(camera);
        m_theFSM[CameraState.AutoPan] = new CameraAutoPan(camera);
        m_theFSM[CameraState.ViewAllMap] = new CamaraViewAllMap(camera);
        m_theFSM[CameraState.FocustoPacman] = new CameraFocusToPacman(camera);
    }

    public virtual void Update()
    {
        if (m_theFSM.ContainsKey(curstate))
        {
            m_theFSM[curstate].Update();
        }
    }

    public virtual void ChangeStatus(CameraState newState, params object[] args)
    {
        CameraBaseState state;
        // An unknown or refused state changes nothing, and the current state keeps running without
        // Exit.
        if (!m_theFSM.TryGetValue(newState, out state) || !state.CheckCondition())
            return;

        if (m_theFSM.ContainsKey(curstate))
            m_theFSM[curstate].Exit();

        curstate = newState;
        state.Enter(args);
    }
}
