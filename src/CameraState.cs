/// <summary>
/// Camera modes: idle, player panning, auto panning and map views.
/// </summary>
public enum CameraState
{
    None,
    Idle,
    PanByPlayer,
    AutoPan,
    ViewAllMap,
    FocustoPacman,
}
