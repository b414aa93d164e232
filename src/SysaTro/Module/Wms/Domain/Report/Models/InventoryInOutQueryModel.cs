using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Report.Models
{
    /// <summary>
    /// 库存出入查询模型
    /// </summary>
    public class InventoryInOutQueryModel : QueryModel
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
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 仅可用数量大于0
        /// </summary>
        public bool? AvailableQtyMorethanZero { get; set; }
    }
}
