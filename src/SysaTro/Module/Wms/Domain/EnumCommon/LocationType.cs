/*
 * Location role. Storage slots are 1, inbound ports 2, outbound ports 3 and combined ports 4. The
 * station kinds (6 to 9) and the conveyor and stair points use distinct values. Values 10 and 12
 * have no member.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 储位类型
    /// </summary>
    public enum LocationType
    {
        储位 = 1,
        Normal = 1,
        Storage = 1,
        Bin = 1,
        LOC = 1,
        Inventory = 1,
        Pallet = 1,
        PalletLoc = 1,
        堆垛机储位 = 1,

        /// <summary>
        /// Every name in this group, including 输送入口, is 2.
        /// </summary>
        入库口 = 2,
        InPort = 2,
        Inbound = 2,
        输送入口 = 2,

        出库口 = 3,
        OutPort = 3,
        Outbound = 3,
        输送出口 = 3,

        出入口 = 4,
        InOutPort = 4,
        OutInPort = 4,
        OutboundAndIn = 4,

        /// <summary>
        /// 出库暂存口 is 5 and has no alias.
        /// </summary>
        出库暂存口 = 5,

        PickingStation = 6,

        StorageStation = 7,

        CheckStation = 8,

        ReturnStation = 9,

        缓存输送机 = 11,

        UPSTAIR_IN_OUT_POINT = 13,

        DOWNSTAIR_IN_OUT_POINT = 14
    }
}
