/// <summary>
/// BaseTurn adds these listeners on Enter and removes them on Exit.
/// </summary>
public interface IEventManager
{
    /// <summary>
    /// 增加监听
    /// </summary>
    void AddListeners();

    /// <summary>
    /// 移除监听
    /// </summary>
    void RemoveListeners();
}
