using System;
using UnityEngine;

/// <summary>
/// The battle camera. It is kept over the board, pans along the axes where the board is larger
/// than the view and runs the camera states (map tour, focus on the hero, auto pan).
/// </summary>
public class PanCamera : MonoBehaviour
{
    public static PanCamera Instance;

    public event Action EventFinishedViewMap;

    public CameraStateManager stateManager { get; private set; }

    public Transform myTransform;
    public float panSpeed = 5f;

    private Camera m_Camera;
    private bool m_CanPanX;
    private bool m_CanPanY;
    private Vector2 m_Min;
    private Vector2 m_Max;

    void Awake()
    {
        Instance = this;
        myTransform = transform;
        m_Camera = GetComponent<Camera>();
        stateManager = new CameraStateManager(this);
    }

    void Update()
    {
        stateManager.Update();
    }

    /// <summary>
    /// Called once the map is built. The root is the board's top-left corner. An axis pans when
    /// the board is wider than the view on it; a fixed board never pans. The camera starts over
    /// the board's centre.
    /// </summary>
    public void Init()
    {
        MapManager mapManager = GameManager.Instance.battleManager.mapManager;
        Vector3 root = mapManager.root.position;
        Vector2 size = mapManager.size;
        float halfHeight = m_Camera.orthographicSize;
        float halfWidth = halfHeight * m_Camera.aspect;

        bool fixedMap = mapManager.IsFixed();
        m_CanPanX = !fixedMap && size.x > halfWidth * 2;
        m_CanPanY = !fixedMap && size.y > halfHeight * 2;
        m_Min = new Vector2(root.x + halfWidth, root.y - size.y + halfHeight);
        m_Max = new Vector2(root.x + size.x - halfWidth, root.y - halfHeight);

        myTransform.position = new Vector3(root.x + size.x / 2, root.y - size.y / 2, myTransform.position.z);
        ChangeState(CameraState.Idle);
    }

    public void ChangeState(CameraState state)
    {
        stateManager.ChangeStatus(state);
    }

    /// <summary>
    /// Puts the camera on the hero at once.
    /// </summary>
    public void ForceFocusToPacman()
    {
        Vector3 delta = myTransform.position - GameManager.Instance.playerManager.pacman.Position;
        delta.z = 0;
        myTransform.position = PreparePan(delta);
    }

    public void ViewAllMap()
    {
        if (GameManager.Instance.skipViewMap)
        {
            FinishedViewMap();
            return;
        }
        ChangeState(CameraState.ViewAllMap);
    }

    public void FocusToPacman()
    {
        ChangeState(CameraState.FocustoPacman);
    }

    public void FinishedViewMap()
    {
        ChangeState(CameraState.Idle);
        if (EventFinishedViewMap != null)
            EventFinishedViewMap();
    }

    public void AutoPan()
    {
        ChangeState(CameraState.AutoPan);
    }

    /// <summary>
    /// The camera position moved back by delta, kept inside the bounds, on the pannable axes only.
    /// </summary>
    public Vector3 PreparePan(Vector3 delta)
    {
        Vector3 pos = myTransform.position;
        if (m_CanPanX)
            pos.x = Mathf.Clamp(pos.x - delta.x, m_Min.x, m_Max.x);
        if (m_CanPanY)
            pos.y = Mathf.Clamp(pos.y - delta.y, m_Min.y, m_Max.y);
        return pos;
    }

    public Camera GetCamera()
    {
        return m_Camera;
    }

    public bool CanPanX()
    {
        return m_CanPanX;
    }

    public bool CanPanY()
    {
        return m_CanPanY;
    }
}
