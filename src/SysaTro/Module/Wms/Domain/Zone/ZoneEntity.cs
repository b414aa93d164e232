using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Zone
{
    /// <summary>
    /// 储区
    /// </summary>
    public class ZoneEntity : EntityBase<int>
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// 储区代码
        /// </summary>
        public string ZoneCode { get; set; }

        /// <summary>
        /// 储区名称
        /// </summary>
        public string ZoneName { get; set; }

        /// <summary>
        /// 储区别名
        /// </summary>
        public string ZoneAlias { get; set; }

        /// <summary>
        /// 储区别名名称
        /// </summary>
        public string ZoneAliasName { get; set; }

        /// <summary>
        /// 储区类型
        /// </summary>
        public ZoneType ZoneType { get; set; }

        /// <summary>
        /// 存储标记
        /// </summary>
        public string SpecialFlag { get; set; }

        /// <summary>
        /// 巷道
        /// </summary>
        public int Lane { get; set; }

        /// <summary>
        /// 排
        /// </summary>
        public string Rows { get; set; }

        /// <summary>
        /// 列
        /// </summary>
        public string Columns { get; set; }

        /// <summary>
        /// 层
        /// </summary>
        public string Layers { get; set; }

        /// <summary>
        /// 储位分类
        /// </summary>
        public LocationCategory LocationCategory { get; set; }

        /// <summary>
        /// 储位大小
        /// </summary>
        public LocationSize LocationSize { get; set; }

        /// <summary>
        /// 储位数量
        /// </summary>
        public int LocationQty { get; set; }

        /// <summary>
        /// 可用储位数量
        /// </summary>
        public int AvailableLocQty { get; set; }

        /// <summary>
        /// 预留储位数量
        /// </summary>
        public int ReservedQty { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
