/*
 * Location occupancy. Empty is 0, but names such as Free and NotOccupied share 1 with HasPallet
 * and 占用.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 储位占用类型
    /// </summary>
    public enum TakeUpType
    {
        Empty = 0,

        Normal = 1,
        Free = 1,
        NotOccupied = 1,
        Without = 1,
        NOT = 1,
        ExclusiveLpn = 1,
        HasPallet = 1,
        占一个自然位 = 1,
        占用 = 1,

        /// <summary>
        /// All names here are 2.
        /// </summary>
        Occupied = 2,
        储位被占用 = 2,
        FullBox = 2,

        In = 3,

        Out = 4,
        ReservationOut = 4,
        TakeOut = 4,

        Move = 5,
        Relocation = 5,
        StackerOccupy = 5,

        /// <summary>
        /// All reservation and allocation names here are 6.
        /// </summary>
        Allocate = 6,
        isAllocation = 6,
        预约 = 6,
        PreOccupy = 6,
        Entrust = 6,

        StockTake = 7,
        IS_WAIT = 7,

        /// <summary>
        /// Values 8 to 12 each have a single name.
        /// </summary>
        LpnOrSku = 8,

        LpnTimes = 9,

        LpnOrMul = 10,

        Once = 11,

        Target = 12
    }
}
