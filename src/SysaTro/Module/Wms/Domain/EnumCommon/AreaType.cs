using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 库区类型. Names that the code uses for one kind of area share its value.
    /// </summary>
    public enum AreaType
    {
        [Description("普通")]
        Normal = 0,

        [Description("立库存储区")]
        Location = 1,
        Asrs = 1,

        [Description("平库区")]
        平库区 = 2,

        [Description("AGV区")]
        AGV = 3,

        [Description("AutoStore区")]
        AUTO_STORE = 4,
        AutoStore = 4,

        [Description("穿梭车区")]
        LiftShuttle = 5,

        [Description("仓库区")]
        WarehouseArea = 6,

        [Description("生产区")]
        Producing = 7,

        [Description("拣选区")]
        PickingArea = 9,

        [Description("出入区")]
        出入区 = 10,
        ShipmentArea = 10,
        Board = 10,
        入库暂存区 = 10,
        入库区 = 10
    }
}
