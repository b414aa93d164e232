using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 冻结标识
    /// </summary>
    public enum HoldFlag
    {
        [Description("正常")]
        Normal = 0,
        None = 0,
        UnLocked = 0,
        否 = 0,
        UNSELECTED = 0,

        [Description("冻结")]
        冻结 = 1,
        Locked = 1,
        YES = 1,
        是 = 1,

        [Description("盘点冻结")]
        StockTake = 2,
        IS_ADJUST_TAKE = 2
    }
}
