namespace AI.BehaviorTree.ConditionNodes
{
    /// <summary>
    /// 比较符类型
    /// </summary>
    public enum CmpType
    {
        /// <summary>
        /// lt is the zero value, so a default CmpType is less-than.
        /// </summary>
        lt,  /// &lt;
        le,  /// &lt;=
        eq,  /// ==
        ge,  /// &gt;=
        gt   /// &gt;
    }
}
