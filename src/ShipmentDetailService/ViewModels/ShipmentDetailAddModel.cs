using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain.EnumCommon;
using System;

namespace SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels
{
    /// <summary>
    /// Input shape for creating a shipment line. Most text fields default to empty strings, and the
    /// add map skips them when they are left unset. Lottable01 takes the current time when the
    /// model is constructed, not when the line is saved. ActualShipdate and Lottable02 start at
    /// DateTimeHelper.DefaultTime. Status starts at 待处理 and Enabled at 有效.
    /// </summary>
    public class ShipmentDetailAddModel
    {
        #region 属性
        /// <summary>
		/// ShipmentHeader Id
		/// </summary>
		public long ParentId { set; get; }
        /// <summary>
        /// 外部单据号
        /// </summary>
        public string ShipmentKey { set; get; }= string.Empty;
        /// <summary>
		/// ShipmentCode行号
		/// </summary>
		public short? ShipmentLine { set; get; }
        /// <summary>
        /// 外部行号
        /// </summary>
        public string ExternLine { set; get; } = string.Empty;
        /// <summary>
		/// 业主编码
		/// </summary>
		public string StorerKey { set; get; } = string.Empty;
        /// <summary>
		/// 商品编码
		/// </summary>
		public string Sku { set; get; } = string.Empty;
        /// <summary>
        /// Item name shown alongside Sku. It defaults to empty, so the add map skips it unless a
        /// caller sets it.
        /// </summary>
        public string SkuName { set; get; } = string.Empty;
        /// <summary>
        /// 托盘码
        /// </summary>
        public string Lpn { set; get; } = string.Empty;
        /// <summary>
        /// ICQA18
        /// </summary>
        public string Ctn { set; get; }= string.Empty;
        /// <summary>
		/// 商品备用编码
		/// </summary>
		public string AltSku { set; get; } = string.Empty;
        /// <summary>
		/// 批次
		/// </summary>
		public string RefLot { set; get; }
        /// <summary>
        /// 原始业务量
        /// </summary>
        public decimal? OriginalQty { set; get; }
        /// <summary>
		/// 预期业务量
		/// </summary>
		public decimal OpenQty { set; get; } = 0;
        /// <summary>
        /// 实际出库量
        /// </summary>
        public decimal? ShippedQty { set; get; }
        /// <summary>
        /// 调整数量
        /// </summary>
        public decimal? AdjustedQty { set; get; }
        /// <summary>
        /// 数量 到出货暂存预分配
        /// </summary>
        public decimal? QtypreAllocated { set; get; }
        /// <summary>
        /// 批次 总已分配数量
        /// </summary>
        public decimal? Qtyallocated { set; get; }
        /// <summary>
        /// 数量 已拣货
        /// </summary>
        public decimal? QtyPicked { set; get; }
        /// <summary>
        /// 计量单位
        /// </summary>
        public string Uom { set; get; } = string.Empty;
        /// <summary>
		/// 容器类型
		/// <see cref="ContainerType"/>
		/// </summary>
		public ContainerType ContainerType { set; get; }=ContainerType.工作周期;
        /// <summary>
        /// 包装编码
        /// </summary>
        public string PackKey { set; get; } = string.Empty;
        /// <summary>
        /// 出库单状态 <see cref="ShipmentDetailStatus.待处理"/>
        /// </summary>
        public ShipmentDetailStatus ShipmentDetailStatus { set; get; }=ShipmentDetailStatus.待处理;
        /// <summary>
        /// 实际发货日期
        /// </summary>
        public DateTime? ActualShipdate { set; get; }=DateTimeHelper.DefaultTime;
        /// <summary>
        /// 自定义字段1
        /// </summary>
        public string Udf1 { set; get; } = string.Empty;
        /// <summary>
        /// 自定义字段2
        /// </summary>
        public string Udf2 { set; get; } = string.Empty;
        /// <summary>
        /// 自定义字段3
        /// </summary>
        public string Udf3 { set; get; } = string.Empty;
        /// <summary>
        /// 自定义字段4
        /// </summary>
        public string Udf4 { set; get; } = string.Empty;
        /// <summary>
        /// 自定义字段5
        /// </summary>
        public string Udf5 { set; get; } = string.Empty;
        /// <summary>
        /// 采购单编号
        /// </summary>
        public string Po { set; get; } = string.Empty;
        /// <summary>
        /// 采购单行号
        /// </summary>
        public string PoLine { set; get; } = string.Empty;
        /// <summary>
        /// 加工单编号
        /// </summary>
        public string Mo { set; get; } = string.Empty;
        /// <summary>
        /// 加工单行号
        /// </summary>
        public string MoLine { set; get; } = string.Empty;
        /// <summary>
        /// 拣选日期
        /// </summary>
        public DateTime? Lottable01 { set; get; } = DateTime.Now;

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? Lottable02 { set; get; } = DateTimeHelper.DefaultTime;
        /// <summary>
        /// 批次属性3
        /// </summary>
        public string Lottable03 { set; get; } = string.Empty;
        /// <summary>
        /// 批次属性4
        /// </summary>
        public string Lottable04 { set; get; } = string.Empty;
        /// <summary>
        /// 批次属性5
        /// </summary>
        public string Lottable05 { set; get; } = string.Empty;
        /// <summary>
        /// 批次属性6
        /// </summary>
        public string Lottable06 { set; get; } = string.Empty;
        /// <summary>
        /// 批次属性7
        /// </summary>
        public string Lottable07 { set; get; } = string.Empty;
        /// <summary>
        /// 批次属性8
        /// </summary>
        public string Lottable08 { set; get; } = string.Empty;
        /// <summary>
        /// 批次属性9
        /// </summary>
        public string Lottable09 { set; get; } = string.Empty;
        /// <summary>
        /// 批次属性10
        /// </summary>
        public string Lottable10 { set; get; } = string.Empty;
        /// <summary>
        /// Free-text remarks. If left empty, the add map does not copy it to the entity.
        /// </summary>
        public string Remarks { set; get; } = string.Empty;
        /// <summary>
        /// 参考单价
        /// </summary>
        public decimal? UnitPrice { set; get; }
        /// <summary>
        /// 参考税金
        /// </summary>
        public decimal? TaxTotalAmount { set; get; }
        /// <summary>
        /// 有效性
        /// <see cref="Enabled.有效"/>
        /// </summary>
        public Enabled Enabled { set; get; } = Enabled.有效;
        /// <summary>
        /// 消息明细ID
        /// </summary>
        public long? MessageDetailId { set; get; }
        /// <summary>
        /// Allocation area. When null, the add map skips it and the entity keeps its own value.
        /// </summary>
        public int? AllocateAreaId { get; set; }
        /// <summary>
        /// Allocation ordering stored as a JSON string. When empty, the add map skips it.
        /// </summary>
        public string AllocateSortJson { get; set; } = string.Empty;
        /// <summary>
        /// Nullable. A null value is skipped by the add map.
        /// </summary>
        public decimal? StandingDuration { get; set; }
        #endregion

    }
}
