/*
 * Logistics equipment kind. Empty is 0. Many spellings map onto stackers (1) and conveyors (2), so
 * comparisons should use the value rather than the name.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 物流设备
    /// </summary>
    public enum LogisticsDevice
    {
        Empty = 0,

        堆垛机 = 1,
        Stacker = 1,
        STACKER = 1,
        STACKERCRANE = 1,
        StakeCrane = 1,
        Stacking = 1,
        Unitload = 1,
        NORMAL = 1,

        输送线 = 2,
        输送机 = 2,
        Conveyor = 2,
        Convey = 2,
        Convery = 2,
        XZ = 2,
        自动上料 = 2,
        SCS = 2,
        /// <summary>
        /// SHUTTLE_CAR belongs to the conveyor value 2, while SHUTTLE is the four-way vehicle value
        /// 4.
        /// </summary>
        SHUTTLE_CAR = 2,

        AGV = 3,
        AGV搬运设备 = 3,

        四向车 = 4,
        SHUTTLE = 4,

        穿梭板 = 5,

        提升机 = 6,

        往复提升机 = 7,

        人工 = 8,
        搬运工 = 8,

        /// <summary>
        /// Values 9 to 12 each have a single name.
        /// </summary>
        机械手 = 9,

        KNAPP = 10,

        PALLETCARRIER = 11,

        ForkStacker = 12
    }
}
