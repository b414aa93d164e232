/*
 * Outbound line state. No member has 40, so the values jump from Qtyallocated (30) to PART_PICKED
 * (50).
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 出库明细状态
    /// </summary>
    public enum ShipmentDetailStatus
    {
        New = 10,
        Create = 10,
        待处理 = 10,

        Allocating = 20,
        PARTIALALLOCATION = 20,

        Qtyallocated = 30,

        PART_PICKED = 50,

        PICKED = 60
    }
}
