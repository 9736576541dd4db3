/*
 * Camera state that tours the map corners. Enter moves the camera straight over the corner nearest
 * the player, then starts a clockwise tour after a 0.75 second delay. Each frame, Update calls the
 * step for the current corner; that step moves toward the corner with UpdatePos and, once it has
 * arrived and waited DelayStop, asks ChangeState for the next corner. ChangeState takes each
 * target from the camera's PreparePan and ends the tour, refocusing on the player, when the
 * sequence comes back to the starting corner. If the camera can pan on neither axis, the tour is
 * skipped.
 */
using UnityEngine;

public class CamaraViewAllMap : CameraBaseState
{
    public enum ViewState
    {
        None,
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft,
        Finished
    }
    /// <summary>
    /// Seconds the camera rests at a reached corner; the wait is timed from the first frame
    /// UpdatePos sees arrival.
    /// </summary>
    private const float DelayStop = 0.1f;

    private ViewState m_ViewState;
    private float m_Timer;
    private Vector3 m_target;
    private Vector3 m_BeginPos;
    /// <summary>
    /// Set on the first frame of arrival so that m_Timer is reset only once, which makes the
    /// DelayStop wait start when the camera arrives.
    /// </summary>
    private bool m_IsFinishedStep = false;
    /// <summary>
    /// Corner where the tour begins and ends; when ChangeState is asked for it again without the
    /// start flag, the tour finishes.
    /// </summary>
    private ViewState m_StartState;

    public CamaraViewAllMap(PanCamera camera) : base(camera) { }

    public override void Enter(params object[] args)
    {
        base.Enter(args);

        // Without a map there are no corners, so the state stays None and Update does nothing.
        if (GameManager.Instance.battleManager.mapManager == null)
        {
            return;
        }

        Vector3 target;
        m_StartState = GetPacmanInView(out target);

        // The offset from the corner to the camera, with depth removed, goes to PreparePan, and
        // the result becomes the camera position, so the camera jumps over the corner before the
        // tour starts.
        Vector3 delta = m_Camera.myTransform.position - target;
        delta.z = 0;
        m_Camera.myTransform.position = m_Camera.PreparePan(delta);

        m_target = m_Camera.myTransform.position;
        m_BeginPos = m_target;

        // When the map cannot be panned, Finished makes every later Update refocus on the player.
        if (!m_Camera.CanPanX() && !m_Camera.CanPanY())
        {
            ChangeState(ViewState.Finished);
            return;
        }
        // The start flag lets ChangeState accept m_StartState instead of treating it as the end of
        // the tour.
        GameManager.DoDelay(GameManager.Instance, 0.75f, () => { ChangeState(m_StartState, true); });
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        // In None, for example before the delayed start fires, no case matches and nothing moves.
        switch (m_ViewState)
        {
            case ViewState.TopRight:
                {
                    MoveTopRightState();
                }
                break;
            case ViewState.BottomRight:
                {
                    MoveBottomRightState();
                }
                break;
            case ViewState.BottomLeft:
                {
                    MoveBottomLeftState();
                }
                break;
            case ViewState.TopLeft:
                {
                    MoveTopLeftState();
                }
                break;
            case ViewState.Finished:
                {
                    FinishedState();
                }
                break;
            default:
                { }
                break;
        }
    }

    /// <summary>
    /// Resets the step timer and the arrival flag, then takes the corner position from the map
    /// manager; for other states the switch keeps the previous target, and the depth and PreparePan
    /// steps still run on it.
    /// </summary>
    private void ChangeState(ViewState newState, bool start = false)
    {
        // The order is TopLeft, TopRight, BottomRight, BottomLeft, TopLeft, so the fourth move
        // after the start returns to m_StartState. For example, a tour starting at BottomRight
        // visits BottomLeft, TopLeft and TopRight, and the next step finishes it.
        if (!start && newState == m_StartState)
        {
            ChangeState(ViewState.Finished);
            m_Camera.FocusToPacman();
            return;
        }

        m_ViewState = newState;
        m_Timer = Time.time;
        m_IsFinishedStep = false;

        MapManager mapManager = GameManager.Instance.battleManager.mapManager;
        if (mapManager == null)
        {
            return;
        }

        switch (m_ViewState)
        {
            case ViewState.TopRight:
                {
                    m_target = mapManager.GetWorldPosTopRight();
                }
                break;
            case ViewState.BottomRight:
                {
                    m_target = mapManager.GetWorldPosBottomRight();
                }
                break;
            case ViewState.BottomLeft:
                {
                    m_target = mapManager.GetWorldPosBottomLeft();
                }
                break;
            case ViewState.TopLeft:
                {
                    m_target = mapManager.GetWorldPosTopLeft();
                }
                break;
            default:
                { }
                break;
        }

        // Gives the target the camera's own depth before the pan offset is built, so only x and y
        // change.
        m_target.z = m_Camera.myTransform.position.z;
        m_target = m_Camera.PreparePan(m_Camera.transform.position - m_target);
        // UpdatePos interpolates from this position toward m_target.
        m_BeginPos = m_Camera.transform.position;
    }

    private void MoveTopLeftState()
    {
        if (!UpdatePos() && Time.time - m_Timer > DelayStop)
        {
            ChangeState(ViewState.TopRight);
        }
    }

    private void MoveTopRightState()
    {
        if (!UpdatePos() && Time.time - m_Timer > DelayStop)
        {
            ChangeState(ViewState.BottomRight);
        }
    }

    private void MoveBottomRightState()
    {
        if (!UpdatePos() && Time.time - m_Timer > DelayStop)
        {
            ChangeState(ViewState.BottomLeft);
        }
    }

    private void MoveBottomLeftState()
    {
        if (!UpdatePos() && Time.time - m_Timer > DelayStop)
        {
            ChangeState(ViewState.TopLeft);
        }
    }

    private void FinishedState()
    {
        m_Camera.FocusToPacman();
    }

    /// <summary>
    /// Returns true while moving. Progress is elapsed seconds times 10 divided by the
    /// start-to-target distance, so the camera covers about 10 units per second: a corner 5 units
    /// away takes 0.5 s. Lerp clamps progress at 1, so the camera stops exactly on the target.
    /// </summary>
    private bool UpdatePos()
    {
        if (Vector3.Distance(m_Camera.myTransform.position, m_target) > 0.01)
        {
            float distance = Vector3.Distance(m_BeginPos, m_target);
            float time = (Time.time - m_Timer) * 10f;

            float f = time / distance;

            m_Camera.myTransform.position = Vector3.Lerp(m_BeginPos, m_target, f);
            return true;
        }
        else
        {
            if (!m_IsFinishedStep)
            {
                m_IsFinishedStep = true;
                m_Timer = Time.time;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns whichever of the four map corners is nearest the player. The map root is treated as
    /// the top-left corner because the bottom corners subtract the map height. Ties keep the lower
    /// index because the comparison is strict, and the returned target carries the player's z.
    /// </summary>
    private ViewState GetPacmanInView(out Vector3 target)
    {
        //position pacman
        Vector3 pacManPos = GameManager.Instance.playerManager.pacman.Position;
        //position bottom map left
        Vector3 mapStart = GameManager.Instance.battleManager.mapManager.root.position;
        //size map
        Vector2 mapSize = GameManager.Instance.battleManager.mapManager.size;

        Vector3[] points = new Vector3[4];
        points[0] = new Vector3(mapStart.x, mapStart.y, pacManPos.z);//topLeft
        points[1] = new Vector3(mapStart.x + mapSize.x, mapStart.y, pacManPos.z); //topRight
        points[2] = new Vector3(mapStart.x, mapStart.y - mapSize.y, pacManPos.z); //bottomLeft
        points[3] = new Vector3(mapStart.x + mapSize.x, mapStart.y - mapSize.y, pacManPos.z);//bottomRight

        //index min
        int indexMin = 0;
        float minValue = Vector3.Distance(pacManPos, points[0]);
        target = points[0];
        float newValue = 0f;
        for (int i = 1; i < points.Length; i++)
        {
            newValue = Vector3.Distance(pacManPos, points[i]);
            if (newValue < minValue)
            {
                indexMin = i;
                minValue = newValue;
                target = points[i];
            }
        }
        // Indices 2 and 3 are bottom-left and bottom-right, so the mapping to states is not in
        // enum order.
        if (indexMin == 0)
        {
            return ViewState.TopLeft;
        }
        else if (indexMin == 1)
        {
            return ViewState.TopRight;
        }
        else if (indexMin == 2)
        {
            return ViewState.BottomLeft;
        }
        else if (indexMin == 3)
        {
            return ViewState.BottomRight;
        }
        else
        {
            return ViewState.None;
        }
    }
}
