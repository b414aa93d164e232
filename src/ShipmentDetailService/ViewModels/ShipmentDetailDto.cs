using SysaTro.Module.Wms.Domain.EnumCommon;
using System;

namespace SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels
{
    /// <summary>
    /// Read and transfer shape for a stored line. It sets no defaults, so unset strings stay null.
    /// ShipmentLine and the quantity fields are non-nullable here, while the add model makes them
    /// nullable, so a missing value reads as 0 on this shape.
    /// </summary>
    public class ShipmentDetailDto
    {
        #region 属性
        /// <summary>
		/// ID
		/// </summary>
		public long? Id { set; get; } 
        /// <summary>
		/// ShipmentHeader Id
		/// </summary>
		public long ParentId { set; get; }
        /// <summary>
        /// 外部单据号
        /// </summary>
        public string ShipmentKey { set; get; }
        /// <summary>
		/// ShipmentCode行号
		/// </summary>
		public short ShipmentLine { set; get; }
        /// <summary>
        /// 外部行号
        /// </summary>
        public string ExternLine { set; get; }
        /// <summary>
		/// 业主编码
		/// </summary>
		public string StorerKey { set; get; }
        /// <summary>
		/// 商品编码
		/// </summary>
		public string Sku { set; get; }
        /// <summary>
        /// Item name for Sku, carried between the entity and this shape by property name.
        /// </summary>
        public string SkuName { set; get; }
        /// <summary>
        /// 商品备用编码
        /// </summary>
        public string AltSku { set; get; }
        /// <summary>
        /// 托盘码
        /// </summary>
        public string Lpn { set; get; }
        /// <summary>
        /// ICQA18
        /// </summary>
        public string Ctn { set; get; }
        /// <summary>
		/// 批次
		/// </summary>
		public string RefLot { set; get; }
        /// <summary>
        /// 原始业务量
        /// </summary>
        public decimal OriginalQty { set; get; }
        /// <summary>
        /// 实际出库量
        /// </summary>
        public decimal ShippedQty { set; get; }
        /// <summary>
        /// 调整数量
        /// </summary>
        public decimal AdjustedQty { set; get; }
        /// <summary>
        /// 数量到出货暂存预分配
        /// </summary>
        public decimal QtypreAllocated { set; get; }
        /// <summary>
        /// 批次_总已分配数量
        /// </summary>
        public decimal Qtyallocated { set; get; }
        /// <summary>
        /// 数量_已拣货
        /// </summary>
        public decimal QtyPicked { set; get; }
        /// <summary>
        /// 计量单位
        /// </summary>
        public string Uom { set; get; }
        /// <summary>
		/// 容器类型
		/// <see cref="ContainerType"/>
		/// </summary>
		public ContainerType ContainerType { set; get; }
        /// <summary>
        /// 包装编码
        /// </summary>
        public string PackKey { set; get; }
        /// <summary>
        /// 出库单状态
        /// </summary>
        public ShipmentDetailStatus ShipmentDetailStatus { set; get; }
        /// <summary>
        /// 实际发货日期
        /// </summary>
        public DateTime? ActualShipdate { set; get; }
        /// <summary>
        /// 自定义字段1
        /// </summary>
        public string Udf1 { set; get; }
        /// <summary>
        /// 自定义字段2
        /// </summary>
        public string Udf2 { set; get; }
        /// <summary>
        /// 自定义字段3
        /// </summary>
        public string Udf3 { set; get; }
        /// <summary>
        /// 自定义字段4
        /// </summary>
        public string Udf4 { set; get; }
        /// <summary>
        /// 自定义字段5
        /// </summary>
        public string Udf5 { set; get; }
        /// <summary>
        /// 采购单编号
        /// </summary>
        public string Po { set; get; }
        /// <summary>
        /// 采购单行号
        /// </summary>
        public string PoLine { set; get; }
        /// <summary>
        /// 加工单编号
        /// </summary>
        public string Mo { set; get; }
        /// <summary>
        /// 加工单行号
        /// </summary>
        public string MoLine { set; get; }
        /// <summary>
        /// 拣选日期
        /// </summary>
        public DateTime? Lottable01 { set; get; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? Lottable02 { set; get; }
        /// <summary>
        /// 批次属性3
        /// </summary>
        public string Lottable03 { set; get; }
        /// <summary>
        /// 批次属性4
        /// </summary>
        public string Lottable04 { set; get; }
        /// <summary>
        /// 批次属性5
        /// </summary>
        public string Lottable05 { set; get; }
        /// <summary>
        /// 批次属性6
        /// </summary>
        public string Lottable06 { set; get; }
        /// <summary>
        /// 批次属性7
        /// </summary>
        public string Lottable07 { set; get; }
        /// <summary>
        /// 批次属性8
        /// </summary>
        public string Lottable08 { set; get; }
        /// <summary>
        /// 批次属性9
        /// </summary>
        public string Lottable09 { set; get; }
        /// <summary>
        /// 批次属性10
        /// </summary>
        public string Lottable10 { set; get; }
        /// <summary>
        /// Free-text remarks, copied as-is in both directions.
        /// </summary>
        public string Remarks { set; get; }
        /// <summary>
        /// 参考单价
        /// </summary>
        public decimal? UnitPrice { set; get; }
        /// <summary>
        /// 参考税金
        /// </summary>
        public decimal? TaxTotalAmount { set; get; }
        /// <summary>
        /// 消息明细ID
        /// </summary>
        public long? MessageDetailId { set; get; }
        /// <summary>
        /// 有效性
        /// <see cref="Enabled.有效"/>
        /// </summary>
        public Enabled Enabled { set; get; }
        /// <summary>
        /// Allocation area, nullable and copied as-is.
        /// </summary>
        public int? AllocateAreaId { get; set; }
        /// <summary>
        /// Allocation ordering JSON, copied as-is, including null.
        /// </summary>
        public string AllocateSortJson { get; set; }
        /// <summary>
        /// Nullable standing duration, copied as-is.
        /// </summary>
        public decimal? StandingDuration { get; set; }
        #endregion
    }
}
