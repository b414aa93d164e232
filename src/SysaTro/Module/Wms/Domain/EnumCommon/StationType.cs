/*
 * Station kind. Each value has a Description on its first name, and the remaining names are
 * aliases.
 */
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
        LoadingStation = 1,
        集合站台 = 1,

        [Description("站点组")]
        StationGroup = 2,
        站点组 = 2,
        PickingStation = 2,
        拣选站台 = 2,

        [Description("存储区")]
        StorageArea = 3,
        巷道 = 3,
        Area = 3,
        UnloadingStation = 3,

        /// <summary>
        /// Location and LocationId share 4.
        /// </summary>
        [Description("储位")]
        LocationId = 4,
        Location = 4
    }
}
