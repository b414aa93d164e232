/*
 * Logistics task kind. Aliases in each group share the value of the member that carries the
 * Description. Values 12 and 16 or above have no member.
 */
using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 物流任务类型
    /// </summary>
    public enum LogisticsType
    {
        [Description("入库")]
        InBound = 1,
        Inbound = 1,
        物流路线 = 1,
        STOCK_IN = 1,
        RAWORDER = 1,
        Ordertask = 1,

        [Description("出库")]
        OutBound = 2,
        Outbound = 2,
        OUTORDER = 2,
        /// <summary>
        /// Archive and 出库单物流 have the outbound value 2.
        /// </summary>
        Archive = 2,
        出库单物流 = 2,

        /// <summary>
        /// All five names in this group equal 3.
        /// </summary>
        [Description("移库")]
        移库 = 3,
        Move = 3,
        RELOCATION = 3,
        Moveconnect = 3,
        StackerMove = 3,

        [Description("盘点")]
        INVENTORY = 4,
        InventoryTasking = 4,
        /// <summary>
        /// StackerTask has the stocktake value 4, not a stacker move.
        /// </summary>
        StackerTask = 4,

        /// <summary>
        /// 站点至站点物流 shares 5 with 库间搬运.
        /// </summary>
        [Description("库间搬运")]
        库间搬运 = 5,
        站点至站点物流 = 5,

        [Description("暂存")]
        TempStorage = 6,

        [Description("计划任务")]
        Plantask = 7,

        [Description("退货")]
        Return = 8,
        RETURNORDER = 8,

        [Description("库间调拨")]
        Between = 9,

        /// <summary>
        /// WhTsfr is an alias of TransferOut (10).
        /// </summary>
        [Description("调拨出库")]
        TransferOut = 10,
        WhTsfr = 10,

        /// <summary>
        /// No member equals 12, so the values jump from TransferIn (11) to StoreMiddleIn (13).
        /// </summary>
        [Description("调拨入库")]
        TransferIn = 11,

        [Description("中间库入库")]
        StoreMiddleIn = 13,

        [Description("中间库出库")]
        StoreMiddleOut = 14,

        [Description("存储")]
        Storage = 15
    }
}
