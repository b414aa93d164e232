/*
 * Order number prefix codes. The tens digit groups them: 1x inbound, 2x outbound, 4x moves, 5x
 * stocktake and hold, 6x messages. Names within a code share its value.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 单号前缀
    /// </summary>
    public enum OrderPrefix
    {
        入库单 = 11,
        RC = 11,

        入库外部 = 12,
        ER = 12,

        组盘 = 13,
        组盘单 = 13,
        PK = 13,

        组盘批次标识 = 14,

        库存批次 = 15,
        INVLOT = 15,
        Inventory = 15,

        出库单 = 21,
        Shipment = 21,

        ExternShipment = 22,

        Picking = 23,
        OUTBOUND_PICK_CREATE = 23,

        TransferOrder = 24,

        移库 = 41,
        InnerMove = 41,

        STACKER_ORDER = 42,

        SHUTTLE_ORDER = 43,

        /// <summary>
        /// StockTake (51) and STOCKTAKE (52) differ only in letter case, yet their values differ.
        /// </summary>
        StockTake = 51,

        STOCKTAKE = 52,

        InventoryHold = 53,

        MessageBackup = 61,

        MsgLog = 62
    }
}
