/*
 * Container kind. Values 4 to 6 have no member, so casting those numbers gives an unnamed value.
 * Only some members carry a Description.
 */
using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 容器类型
    /// </summary>
    public enum ContainerType
    {
        [Description("无")]
        NO = 0,

        [Description("托盘")]
        PL = 1,

        [Description("箱")]
        Box = 2,
        /// <summary>
        /// Case is an alias of Box; both equal 2.
        /// </summary>
        Case = 2,

        [Description("小料箱")]
        SmallBox = 3,

        [Description("实物容器")]
        Physical = 7,

        [Description("充电")]
        Charge = 8,

        [Description("工作周期")]
        工作周期 = 9
    }
}
