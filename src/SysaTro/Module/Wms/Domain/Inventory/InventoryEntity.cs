using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Inventory
{
    /// <summary>
    /// 库存
    /// </summary>
    public class InventoryEntity : EntityBase<long>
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
        /// 巷道ID
        /// </summary>
        public int ZoneId { get; set; }

        /// <summary>
        /// 库位ID
        /// </summary>
        public int LocId { get; set; }

        /// <summary>
        /// 库位类型
        /// </summary>
        public LocationType LocationType { get; set; }

        /// <summary>
        /// 库位代码
        /// </summary>
        public string ExLocationCode { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }

        /// <summary>
        /// 物料编号
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string SkuName { get; set; }

        /// <summary>
        /// 客户物料编号
        /// </summary>
        public string AltSku { get; set; }

        /// <summary>
        /// 库存批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 入库批次
        /// </summary>
        public string ReceiptLot { get; set; }

        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceOrder { get; set; }

        /// <summary>
        /// 容器号
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 箱号
        /// </summary>
        public string Ctn { get; set; }

        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType ContainerType { get; set; }

        /// <summary>
        /// 包装编码
        /// </summary>
        public string Packkey { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Uom { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 组盘中数量
        /// </summary>
        public decimal QtyPalletizeInProcess { get; set; }

        /// <summary>
        /// 预分配数量
        /// </summary>
        public decimal QtyExpected { get; set; }

        /// <summary>
        /// 已分配数量
        /// </summary>
        public decimal QtyAllocated { get; set; }

        /// <summary>
        /// 已拣货数量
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
        /// 冻结标识
        /// </summary>
        public HoldFlag HoldFlag { get; set; }

        /// <summary>
        /// 检验标识
        /// </summary>
        public QcFlag QcFlag { get; set; }

        /// <summary>
        /// 批号01--生产日期
        /// </summary>
        public DateTime Lottable01 { get; set; }

        /// <summary>
        /// 批号02--入库日期
        /// </summary>
        public DateTime Lottable02 { get; set; }

        /// <summary>
        /// 批号03
        /// </summary>
        public string Lottable03 { get; set; }

        /// <summary>
        /// 批号04
        /// </summary>
        public string Lottable04 { get; set; }

        /// <summary>
        /// 批号05
        /// </summary>
        public string Lottable05 { get; set; }

        /// <summary>
        /// 批号06
        /// </summary>
        public string Lottable06 { get; set; }

        /// <summary>
        /// 批号07
        /// </summary>
        public string Lottable07 { get; set; }

        /// <summary>
        /// 批号08
        /// </summary>
        public string Lottable08 { get; set; }

        /// <summary>
        /// 批号09
        /// </summary>
        public string Lottable09 { get; set; }

        /// <summary>
        /// 批号10
        /// </summary>
        public string Lottable10 { get; set; }

        /// <summary>
        /// PO
        /// </summary>
        public string Po { get; set; }

        /// <summary>
        /// PO行号
        /// </summary>
        public string PoLine { get; set; }

        /// <summary>
        /// MO
        /// </summary>
        public string Mo { get; set; }

        /// <summary>
        /// MO行号
        /// </summary>
        public string MoLine { get; set; }

        /// <summary>
        /// 毛重
        /// </summary>
        public decimal Grossweight { get; set; }

        /// <summary>
        /// 净重
        /// </summary>
        public decimal Netweight { get; set; }

        /// <summary>
        /// 不含税单价
        /// </summary>
        public decimal NoTaxUnitPrice { get; set; }

        /// <summary>
        /// 含税单价
        /// </summary>
        public decimal TaxUnitPrice { get; set; }

        /// <summary>
        /// 库存开始时间
        /// </summary>
        public DateTime InventoryStartTime { get; set; }

        /// <summary>
        /// 静置开始时间
        /// </summary>
        public DateTime StandingStartTime { get; set; }

        /// <summary>
        /// 熟化时长
        /// </summary>
        public decimal InventoryDuration { get; set; }

        /// <summary>
        /// 熟化标识
        /// </summary>
        public string ExInventoryFlag { get; set; }

        /// <summary>
        /// 归档日期
        /// </summary>
        public DateTime? ArchiveDate { get; set; }

        /// <summary>
        /// 分配站点ID
        /// </summary>
        public int? AllocateStationId { get; set; }

        /// <summary>
        /// 预分配出库明细ID
        /// </summary>
        public long PreAllocateId { get; set; }

        /// <summary>
        /// 自定义1
        /// </summary>
        public string Udf01 { get; set; }

        /// <summary>
        /// 自定义2
        /// </summary>
        public string Udf02 { get; set; }

        /// <summary>
        /// 自定义3
        /// </summary>
        public string Udf03 { get; set; }

        /// <summary>
        /// 可用数量
        /// </summary>
        public decimal ExAvailableQty => Qty - QtyExpected - QtyAllocated - QtyPicked - QtyTransfer - PendingMoveIn - ArchiveQty;
    }
}
