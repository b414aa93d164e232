using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Report.Models
{
    /// <summary>
    /// 在库库存统计行
    /// </summary>
    public class InventorySkuTotalDto
    {
        /// <summary>
        /// 库区ID
        /// </summary>
        public int? AreaId { get; set; }

        /// <summary>
        /// 库区代码
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// 库区名称
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string SkuName { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Uom { get; set; }

        /// <summary>
        /// 冻结标记
        /// </summary>
        public HoldFlag? HoldFlag { get; set; }

        /// <summary>
        /// 组盘中数量
        /// </summary>
        public decimal QtyPalletizeInProcess { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 预期数量
        /// </summary>
        public decimal QtyExpected { get; set; }

        /// <summary>
        /// 分配数量
        /// </summary>
        public decimal QtyAllocated { get; set; }

        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal QtyPicked { get; set; }

        /// <summary>
        /// 调拨数量
        /// </summary>
        public decimal QtyTransfer { get; set; }

        /// <summary>
        /// 待移入数量
        /// </summary>
        public decimal PendingMoveIn { get; set; }

        /// <summary>
        /// 归档数量
        /// </summary>
        public decimal ArchiveQty { get; set; }

        /// <summary>
        /// 可用数量
        /// </summary>
        public decimal AvailableQty { get; set; }
    }
}
