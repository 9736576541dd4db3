/// <summary>
/// 加载状态
/// </summary>
public enum eLoadState
{
    /// <summary>
    /// 加载状态 - 无
    /// </summary>
    LOADSTATE_NONE = 0,
    // 状态上升
    /// <summary>
    /// 加载状态 - 准备
    /// </summary>
    LOADSTATE_READY = 1,
    /// <summary>
    /// 加载状态 - 资源更新
    /// </summary>
    LOADSTATE_DOING = 2,
    /// <summary>
    /// 加载状态 - 游戏代码初始化
    /// </summary>
    LOADSTATE_INIT = 3,
    /// <summary>
    /// 加载状态 - 更新完成
    /// </summary>
    LOADSTATE_COMPLETE = 4,
}
