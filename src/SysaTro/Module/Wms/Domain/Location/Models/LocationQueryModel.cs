using SysaTro.Lib.Data.Query;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Location.Models
{
    /// <summary>
    /// 储位查询模型（为空的条件不参与查询）
    /// </summary>
    public class LocationQueryModel : QueryModel
    {
        /// <summary>
        /// 库区ID
        /// </summary>
        public int? AreaId { get; set; }

        /// <summary>
        /// 储区ID
        /// </summary>
        public int? ZoneId { get; set; }

        /// <summary>
        /// 巷道
        /// </summary>
        public int? Lane { get; set; }

        /// <summary>
        /// 列
        /// </summary>
        public int? Column { get; set; }

        /// <summary>
        /// 层
        /// </summary>
        public int? Layer { get; set; }

        /// <summary>
        /// 格
        /// </summary>
        public string Grid { get; set; }

        /// <summary>
        /// 组
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// 站台号
        /// </summary>
        public string StationCode { get; set; }

        /// <summary>
        /// 储位类型
        /// </summary>
        public LocationType? LocationType { get; set; }

        /// <summary>
        /// 储位大小
        /// </summary>
        public LocationSize? LocationSize { get; set; }

        /// <summary>
        /// 内外侧
        /// </summary>
        public InsideOrOutside? InsideOrOutside { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled? Enabled { get; set; }

        /// <summary>
        /// 物料编码（找空储位时匹配存储标记）
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 物料组（找空储位时匹配存储标记）
        /// </summary>
        public string SkuGroup { get; set; }

        /// <summary>
        /// 产品组（找空储位时匹配存储标记）
        /// </summary>
        public string ProductGroup { get; set; }

        /// <summary>
        /// 允许混放（空储位本身无混放问题，查询不使用）
        /// </summary>
        public YesOrNo? AllowConsolidation { get; set; }

        /// <summary>
        /// 特殊物料：是=只找存储标记匹配的储位，否=只找无存储标记的储位
        /// </summary>
        public YesOrNo? Special { get; set; }
    }
}
