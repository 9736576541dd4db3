namespace MidaNex.FSM
{
    /// <summary>
    /// 状态类
    /// </summary>
    public enum MotionState
    {
        /// <summary>
        /// None must stay first to keep value 0, the default of an unset field; inserting members
        /// renumbers all later values.
        /// </summary>
        None,
        IDLE,
        /// <summary>
        /// 行走
        /// </summary>
        WALKING,
        /// <summary>
        /// 死亡
        /// </summary>
        DEAD,
        IJIKE,
    }

    /// <summary>
    /// 状态机基类
    /// </summary>
    public interface IState
    {
        /// <summary>
        /// 进入状态
        /// </summary>
        void Enter(params object[] args);

        /// <summary>
        /// 退出状态
        /// </summary>
        void Exit();
        /// <summary>
        /// 更新状态
        /// </summary>
        void Update();
        bool CheckCondition();
    }
}
