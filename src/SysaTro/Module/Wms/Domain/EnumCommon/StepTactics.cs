namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 工序策略别名：取值即 TacticsConfiguration.StepTactics 的 WorkflowTactics 值
    /// </summary>
    public static class StepTactics
    {
        /// <summary>
        /// 出库单数据权限过滤
        /// </summary>
        public const WorkflowTactics OutboundDataPermissions = WorkflowTactics.基于货主包含关系过滤数据;

        /// <summary>
        /// 按员工部门权限过滤
        /// </summary>
        public const WorkflowTactics 按员工门权限过滤 = WorkflowTactics.基于货主包含关系过滤数据;
    }
}
