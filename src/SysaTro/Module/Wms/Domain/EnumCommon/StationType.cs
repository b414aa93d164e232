using System.ComponentModel;

namespace SysaTro.Module.Wms.Domain.EnumCommon
{
    /// <summary>
    /// 站点类型
    /// </summary>
    public enum StationType
    {
        [Description("站点")]
        Station = 1,
        站点 = 1,

        [Description("站点组")]
        StationGroup = 2,
        站点组 = 2,

        [Description("存储区")]
        StorageArea = 3,
        巷道 = 3,
        Area = 3,

        [Description("储位")]
        LocationId = 4,
        Location = 4,

        [Description("拣选站台")]
        PickingStation = 5,
        拣选站台 = 5,

        [Description("集合站台")]
        LoadingStation = 6,
        集合站台 = 6,

        [Description("卸货站台")]
        UnloadingStation = 7,

        [Description("入库口")]
        Inbound = 8,

        [Description("提升机出入口点")]
        提升机出入口点 = 9,

        [Description("缓存点")]
        缓存点 = 10
    }
}
