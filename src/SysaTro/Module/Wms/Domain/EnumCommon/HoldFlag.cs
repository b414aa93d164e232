using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 冻结标识. The report SQL lists HOLDFLAG=1 as available, so normal stock is 1.
    /// </summary>
    public enum HoldFlag
    {
        [Description("冻结")]
        冻结 = 0,
        Locked = 0,
        YES = 0,
        是 = 0,

        [Description("正常")]
        Normal = 1,
        None = 1,
        UnLocked = 1,
        否 = 1,
        UNSELECTED = 1,

        [Description("盘点冻结")]
        StockTake = 2,
        IS_ADJUST_TAKE = 2
    }
}
