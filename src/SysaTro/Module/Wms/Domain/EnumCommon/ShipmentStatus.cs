/*
 * Outbound order state: 10 waiting, 20 allocating, 30 allocated, with aliases per value.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 出库单状态
    /// </summary>
    public enum ShipmentStatus
    {
        Creating = 10,
        Create = 10,
        WaitingAllocation = 10,

        Allocating = 20,

        Allocated = 30,
        HASBEENALLOCATED = 30
    }
}
