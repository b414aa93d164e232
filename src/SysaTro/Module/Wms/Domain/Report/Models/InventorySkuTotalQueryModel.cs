using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Report.Models
{
    /// <summary>
    /// 在库库存统计查询模型
    /// </summary>
    public class InventorySkuTotalQueryModel : QueryModel
    {
        /// <summary>
        /// 库区ID
        /// </summary>
        public int? AreaId { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 仅可用数量大于0
        /// </summary>
        public bool? AvailableQtyMorethanZero { get; set; }
    }
}
