using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.ShipmentDetail
{
    /// <summary>
    /// 出库单明细
    /// </summary>
    public class ShipmentDetailEntity : EntityBase<long>
    {
        /// <summary>
        /// 出库单ID
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 出库单号
        /// </summary>
        public string ShipmentKey { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public short ShipmentLine { get; set; }

        /// <summary>
        /// 外部行号
        /// </summary>
        public string ExternLine { get; set; }

        /// <summary>
        /// 明细状态
        /// </summary>
        public ShipmentDetailStatus ShipmentDetailStatus { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }

        /// <summary>
        /// 料号
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string SkuName { get; set; }

        /// <summary>
        /// 替代料号
        /// </summary>
        public string AltSku { get; set; }

        /// <summary>
        /// 包装
        /// </summary>
        public string PackKey { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Uom { get; set; }

        /// <summary>
        /// 托盘条码
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 外箱码
        /// </summary>
        public string Ctn { get; set; }

        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType ContainerType { get; set; }

        /// <summary>
        /// 订单数量
        /// </summary>
        public decimal OriginalQty { get; set; }

        /// <summary>
        /// 调整数量
        /// </summary>
        public decimal AdjustedQty { get; set; }

        /// <summary>
        /// 待分配数量
        /// </summary>
        public decimal OpenQty { get; set; }

        /// <summary>
        /// 预分配数量
        /// </summary>
        public decimal QtypreAllocated { get; set; }

        /// <summary>
        /// 已分配数量
        /// </summary>
        public decimal Qtyallocated { get; set; }

        /// <summary>
        /// 已拣数量
        /// </summary>
        public decimal QtyPicked { get; set; }

        /// <summary>
        /// 已发数量
        /// </summary>
        public decimal ShippedQty { get; set; }

        /// <summary>
        /// 分配库区ID
        /// </summary>
        public int? AllocateAreaId { get; set; }

        /// <summary>
        /// 分配排序规则
        /// </summary>
        public string AllocateSortJson { get; set; }

        /// <summary>
        /// 熟化时长（小时）
        /// </summary>
        public decimal? StandingDuration { get; set; }

        /// <summary>
        /// 参考批次
        /// </summary>
        public string RefLot { get; set; }

        /// <summary>
        /// 批次属性01
        /// </summary>
        public DateTime? Lottable01 { get; set; }

        /// <summary>
        /// 批次属性02
        /// </summary>
        public DateTime? Lottable02 { get; set; }

        /// <summary>
        /// 批次属性03
        /// </summary>
        public string Lottable03 { get; set; }

        /// <summary>
        /// 批次属性04
        /// </summary>
        public string Lottable04 { get; set; }

        /// <summary>
        /// 批次属性05
        /// </summary>
        public string Lottable05 { get; set; }

        /// <summary>
        /// 批次属性06
        /// </summary>
        public string Lottable06 { get; set; }

        /// <summary>
        /// 批次属性07
        /// </summary>
        public string Lottable07 { get; set; }

        /// <summary>
        /// 批次属性08
        /// </summary>
        public string Lottable08 { get; set; }

        /// <summary>
        /// 批次属性09
        /// </summary>
        public string Lottable09 { get; set; }

        /// <summary>
        /// 批次属性10
        /// </summary>
        public string Lottable10 { get; set; }

        /// <summary>
        /// 采购单号
        /// </summary>
        public string Po { get; set; }

        /// <summary>
        /// 采购单行号
        /// </summary>
        public string PoLine { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string Mo { get; set; }

        /// <summary>
        /// 工单行号
        /// </summary>
        public string MoLine { get; set; }

        /// <summary>
        /// 报文明细ID
        /// </summary>
        public long? MessageDetailId { get; set; }

        /// <summary>
        /// 实际发货日期
        /// </summary>
        public DateTime? ActualShipdate { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal? UnitPrice { get; set; }

        /// <summary>
        /// 含税总额
        /// </summary>
        public decimal? TaxTotalAmount { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }

        /// <summary>
        /// 自定义字段1
        /// </summary>
        public string Udf1 { get; set; }

        /// <summary>
        /// 自定义字段2
        /// </summary>
        public string Udf2 { get; set; }

        /// <summary>
        /// 自定义字段3
        /// </summary>
        public string Udf3 { get; set; }

        /// <summary>
        /// 自定义字段4
        /// </summary>
        public string Udf4 { get; set; }

        /// <summary>
        /// 自定义字段5
        /// </summary>
        public string Udf5 { get; set; }
    }
}
