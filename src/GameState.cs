/// <summary>
/// Game lifecycle: NoStart, Playing and GameOver.
/// </summary>
public enum GameState
{
    NoStart,
    Playing,
    GameOver,
}
