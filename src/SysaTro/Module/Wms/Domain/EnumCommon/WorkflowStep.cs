/*
 * Workflow step. The values group by tens: 1 to 2 general, 10 to 12 inbound, 30 to 32 outbound.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 工序
    /// </summary>
    public enum WorkflowStep
    {
        数据权限 = 1,
        过滤数据权限 = 1,

        NodePoint = 2,

        入库登记 = 10,

        入库流程 = 11,

        组盘 = 12,

        Outbound = 30,

        出库单创建 = 31,

        出库单分配 = 32,
        ShipmentAllocate = 32,
        INVENTORY_ALLOCATE = 32
    }
}
