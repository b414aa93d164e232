/*
 * Loading method. None is 0 and is the default. Each other value carries one or more alias names.
 */
namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 上料方式
    /// </summary>
    public enum LoadingMode
    {
        None = 0,

        PLC = 1,
        Belt = 1,

        STACKERCRANE = 2,
        Pallet = 2,

        DragAGV = 3,
        RollCage = 3,

        QuadAGV = 4,

        Manual = 5,

        Exchange = 6,

        Sorting = 7
    }
}
