/// <summary>
/// Clip names: sounds load from Resources "Sounds/Sound/" and music from "Sounds/Music/".
/// </summary>
public static class SoundName
{
    #region Music
    /// <summary>
    /// Each value is spelled exactly as its constant, so a clip file named differently from the
    /// identifier is not found. Renaming a clip means changing the string here, not only the
    /// identifier.
    /// </summary>
    public const string BGM_B_01 = "BGM_B_01";
    public const string BGM_B_02 = "BGM_B_02";
    #endregion

    #region Sound
    /// <summary>
    /// These names are looked up under Sounds/Sound/ rather than the music folder, so a sound clip
    /// put with the music would not be found by these names.
    /// </summary>
    public const string Sound_CommonButton = "Sound_CommonButton";
    public const string Sound_XButton = "Sound_XButton";
    public const string Sound_MissionButton = "Sound_MissionButton";
    public const string Sound_Slide = "Sound_Slide";
    public const string Sound_ShowBuyKey = "Sound_ShowBuyKey";
    public const string Sound_ShowGetKey_Lollipop = "Sound_ShowGetKey_Lollipop";
    public const string Sound_ShowStageClear = "Sound_ShowStageClear";
    public const string Sound_ShowStageClearGetItem = "Sound_ShowStageClearGetItem";
    public const string Sound_ShowStageGameOver = "Sound_ShowStageGameOver";
    public const string Sound_Ready_Go = "Sound_Ready_Go";
    public const string Sound_PowerCookieTime = "Sound_PowerCookieTime";
    public const string Sound_Mamezou_Nustumame_Time = "Sound_Mamezou_Nustumame_Time";
    public const string Sound_EatCookie = "Sound_EatCookie";
    public const string Sound_EatFruit = "Sound_EatFruit";
    public const string Sound_EatGhost = "Sound_EatGhost";
    public const string Sound_GhostIjike = "Sound_GhostIjike";
    public const string Sound_GhostMove = "Sound_GhostMove";
    public const string Sound_PacmanMove = "Sound_PacmanMove";
    public const string Sound_MamezouDigging = "Sound_MamezouDigging";
    public const string Sound_Nastumame = "Sound_Nastumame";
    public const string Sound_Die = "Sound_Die";
    public const string Sound_MoveGoal = "Sound_MoveGoal";
    #endregion
}
