using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.StocktakeDifference
{
    /// <summary>
    /// 盘点差异
    /// </summary>
    public class StocktakeDifferenceEntity : EntityBase<long>
    {
        /// <summary>
        /// 盘点单号
        /// </summary>
        public string StockTakeKey { get; set; }

        /// <summary>
        /// 盘点状态
        /// </summary>
        public StockTakeStatus StockTakeStatus { get; set; }

        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceOrder { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public int? WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int? AreaId { get; set; }

        /// <summary>
        /// 库区分区ID
        /// </summary>
        public int? ZoneId { get; set; }

        /// <summary>
        /// 储位ID
        /// </summary>
        public int LocId { get; set; }

        /// <summary>
        /// 储位类型
        /// </summary>
        public LocationType LocationType { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }

        /// <summary>
        /// 库存批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 托盘条码
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 外箱码
        /// </summary>
        public string Ctn { get; set; }

        /// <summary>
        /// 料号
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 包装
        /// </summary>
        public string Packkey { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Uom { get; set; }

        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType ContainerType { get; set; }

        /// <summary>
        /// 盘点数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 预期数量
        /// </summary>
        public decimal QtyExpected { get; set; }

        /// <summary>
        /// 已分配数量
        /// </summary>
        public decimal QtyAllocated { get; set; }

        /// <summary>
        /// 已拣数量
        /// </summary>
        public decimal QtyPicked { get; set; }

        /// <summary>
        /// 组盘中数量
        /// </summary>
        public decimal QtyPalletizeInProcess { get; set; }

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
        /// 归档日期
        /// </summary>
        public DateTime ArchiveDate { get; set; }

        /// <summary>
        /// 分配站点ID
        /// </summary>
        public int AllocateStationId { get; set; }

        /// <summary>
        /// 冻结标识
        /// </summary>
        public HoldFlag HoldFlag { get; set; }

        /// <summary>
        /// 质检标识
        /// </summary>
        public QcFlag QcFlag { get; set; }

        /// <summary>
        /// 采购单号
        /// </summary>
        public string Po { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string Mo { get; set; }

        /// <summary>
        /// 批次属性01
        /// </summary>
        public DateTime Lottable01 { get; set; }

        /// <summary>
        /// 批次属性02
        /// </summary>
        public DateTime Lottable02 { get; set; }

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
        /// 关联库存ID（0 为新增）
        /// </summary>
        public string RefId { get; set; }

        /// <summary>
        /// 起点站点
        /// </summary>
        public string StartPoint { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 启用（未调整）
        /// </summary>
        public Enabled Enabled { get; set; }
    }
}
