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
        Pallet = 1,

        [Description("箱")]
        Box = 2,
        Case = 2,

        [Description("小料箱")]
        SmallBox = 3,
        Material_box_small = 3,

        [Description("大料箱")]
        Material_box_large = 4,

        [Description("取料箱")]
        Bin_for_withdrawal = 5,

        [Description("模板")]
        Template = 6,

        [Description("实物容器")]
        Physical = 7,

        [Description("充电")]
        Charge = 8,

        [Description("工作周期")]
        工作周期 = 9
    }
}
