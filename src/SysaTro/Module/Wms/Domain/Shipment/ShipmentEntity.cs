using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.ShipmentDetail;

namespace SysaTro.Module.Wms.Domain.Shipment
{
    /// <summary>
    /// 出库单
    /// </summary>
    public class ShipmentEntity : EntityBase<long>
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
        /// 库区分区ID
        /// </summary>
        public int ZoneId { get; set; }

        /// <summary>
        /// 出库单号
        /// </summary>
        public string ShipmentKey { get; set; }

        /// <summary>
        /// 外部出库单号
        /// </summary>
        public string ExternShipmentKey { get; set; }

        /// <summary>
        /// 出库类型
        /// </summary>
        public string ShipmentType { get; set; }

        /// <summary>
        /// 出库单状态
        /// </summary>
        public ShipmentStatus ShipmentStatus { get; set; }

        /// <summary>
        /// 来源单据类型
        /// </summary>
        public SourceOrderType SourceOrderType { get; set; }

        /// <summary>
        /// 执行标识
        /// </summary>
        public ExecuteFlag ExecuteFlag { get; set; }

        /// <summary>
        /// 执行者
        /// </summary>
        public string Executer { get; set; }

        /// <summary>
        /// 冻结标识
        /// </summary>
        public HoldFlag HoldFlag { get; set; }

        /// <summary>
        /// 质检标识
        /// </summary>
        public QcFlag QcFlag { get; set; }

        /// <summary>
        /// 策略
        /// </summary>
        public string Tactics { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }

        /// <summary>
        /// 收货方
        /// </summary>
        public string ConsigneeKey { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 客户联系人
        /// </summary>
        public string CustomerContact { get; set; }

        /// <summary>
        /// 客户电话
        /// </summary>
        public string CustomerPhone { get; set; }

        /// <summary>
        /// 客户地址
        /// </summary>
        public string CustomerAddress { get; set; }

        /// <summary>
        /// 承运商代码
        /// </summary>
        public string CarrierCode { get; set; }

        /// <summary>
        /// 承运商名称
        /// </summary>
        public string CarrierName { get; set; }

        /// <summary>
        /// 承运商电话
        /// </summary>
        public string CarrierPhone { get; set; }

        /// <summary>
        /// 送货人
        /// </summary>
        public string DeliverName { get; set; }

        /// <summary>
        /// 送货人电话
        /// </summary>
        public string DeliverPhone { get; set; }

        /// <summary>
        /// 装货地点（拣货站点）
        /// </summary>
        public string PlaceOfLoading { get; set; }

        /// <summary>
        /// 卸货地点（出库口）
        /// </summary>
        public string PlaceOfDischarge { get; set; }

        /// <summary>
        /// 订单日期
        /// </summary>
        public DateTime? OrderDate { get; set; }

        /// <summary>
        /// 交货日期
        /// </summary>
        public DateTime? DeliveryDate { get; set; }

        /// <summary>
        /// 结案日期
        /// </summary>
        public DateTime? ClosedDate { get; set; }

        /// <summary>
        /// 销售单号
        /// </summary>
        public string So { get; set; }

        /// <summary>
        /// 采购单号
        /// </summary>
        public string Po { get; set; }

        /// <summary>
        /// 客户采购单号
        /// </summary>
        public string BuyerPo { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string Mo { get; set; }

        /// <summary>
        /// 制单人
        /// </summary>
        public string MakerName { get; set; }

        /// <summary>
        /// 报文备份ID
        /// </summary>
        public long? MessageBackupId { get; set; }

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

        /// <summary>
        /// 分配查询行对应的明细（非列；表头行为空）
        /// </summary>
        public ShipmentDetailEntity Line { get; private set; }

        /// <summary>
        /// 出库单头ID（明细行取明细的 ParentId）
        /// </summary>
        public long HeaderId => Line?.ParentId ?? Id;

        /// <summary>
        /// 明细出库单ID
        /// </summary>
        public long ParentId => Line?.ParentId ?? default;

        /// <summary>
        /// 明细行号
        /// </summary>
        public short ShipmentLine => Line?.ShipmentLine ?? default;

        /// <summary>
        /// 明细外部行号
        /// </summary>
        public string ExternLine => Line?.ExternLine;

        /// <summary>
        /// 明细状态
        /// </summary>
        public ShipmentDetailStatus ShipmentDetailStatus => Line?.ShipmentDetailStatus ?? default;

        /// <summary>
        /// 明细料号
        /// </summary>
        public string Sku => Line?.Sku;

        /// <summary>
        /// 明细物料名称
        /// </summary>
        public string SkuName => Line?.SkuName;

        /// <summary>
        /// 明细替代料号
        /// </summary>
        public string AltSku => Line?.AltSku;

        /// <summary>
        /// 明细包装
        /// </summary>
        public string PackKey => Line?.PackKey;

        /// <summary>
        /// 明细单位
        /// </summary>
        public string Uom => Line?.Uom;

        /// <summary>
        /// 明细托盘条码
        /// </summary>
        public string Lpn => Line?.Lpn;

        /// <summary>
        /// 明细外箱码
        /// </summary>
        public string Ctn => Line?.Ctn;

        /// <summary>
        /// 明细容器类型
        /// </summary>
        public ContainerType ContainerType => Line?.ContainerType ?? default;

        /// <summary>
        /// 明细订单数量
        /// </summary>
        public decimal OriginalQty => Line?.OriginalQty ?? default;

        /// <summary>
        /// 明细调整数量
        /// </summary>
        public decimal AdjustedQty => Line?.AdjustedQty ?? default;

        /// <summary>
        /// 明细待分配数量
        /// </summary>
        public decimal OpenQty => Line?.OpenQty ?? default;

        /// <summary>
        /// 明细预分配数量
        /// </summary>
        public decimal QtypreAllocated => Line?.QtypreAllocated ?? default;

        /// <summary>
        /// 明细已分配数量
        /// </summary>
        public decimal Qtyallocated => Line?.Qtyallocated ?? default;

        /// <summary>
        /// 明细已拣数量
        /// </summary>
        public decimal QtyPicked => Line?.QtyPicked ?? default;

        /// <summary>
        /// 明细已发数量
        /// </summary>
        public decimal ShippedQty => Line?.ShippedQty ?? default;

        /// <summary>
        /// 明细分配库区ID
        /// </summary>
        public int? AllocateAreaId => Line?.AllocateAreaId;

        /// <summary>
        /// 明细分配排序规则
        /// </summary>
        public string AllocateSortJson => Line?.AllocateSortJson;

        /// <summary>
        /// 明细熟化时长（小时）
        /// </summary>
        public decimal? StandingDuration => Line?.StandingDuration;

        /// <summary>
        /// 明细参考批次
        /// </summary>
        public string RefLot => Line?.RefLot;

        /// <summary>
        /// 明细批次属性01
        /// </summary>
        public DateTime? Lottable01 => Line?.Lottable01;

        /// <summary>
        /// 明细批次属性02
        /// </summary>
        public DateTime? Lottable02 => Line?.Lottable02;

        /// <summary>
        /// 明细批次属性03
        /// </summary>
        public string Lottable03 => Line?.Lottable03;

        /// <summary>
        /// 明细批次属性04
        /// </summary>
        public string Lottable04 => Line?.Lottable04;

        /// <summary>
        /// 明细批次属性05
        /// </summary>
        public string Lottable05 => Line?.Lottable05;

        /// <summary>
        /// 明细批次属性06
        /// </summary>
        public string Lottable06 => Line?.Lottable06;

        /// <summary>
        /// 明细批次属性07
        /// </summary>
        public string Lottable07 => Line?.Lottable07;

        /// <summary>
        /// 明细批次属性08
        /// </summary>
        public string Lottable08 => Line?.Lottable08;

        /// <summary>
        /// 明细批次属性09
        /// </summary>
        public string Lottable09 => Line?.Lottable09;

        /// <summary>
        /// 明细批次属性10
        /// </summary>
        public string Lottable10 => Line?.Lottable10;

        /// <summary>
        /// 明细采购单行号
        /// </summary>
        public string PoLine => Line?.PoLine;

        /// <summary>
        /// 明细工单行号
        /// </summary>
        public string MoLine => Line?.MoLine;

        /// <summary>
        /// 明细报文明细ID
        /// </summary>
        public long? MessageDetailId => Line?.MessageDetailId;

        /// <summary>
        /// 明细实际发货日期
        /// </summary>
        public DateTime? ActualShipdate => Line?.ActualShipdate;

        /// <summary>
        /// 明细单价
        /// </summary>
        public decimal? UnitPrice => Line?.UnitPrice;

        /// <summary>
        /// 明细含税总额
        /// </summary>
        public decimal? TaxTotalAmount => Line?.TaxTotalAmount;

        /// <summary>
        /// 生成某一明细的分配查询行：表头字段取本单，Id 与同名字段取明细
        /// </summary>
        public ShipmentEntity ForLine(ShipmentDetailEntity line)
        {
            var row = (ShipmentEntity)MemberwiseClone();
            row.Line = line;
            row.Id = line.Id;
            row.CreatedBy = line.CreatedBy;
            row.CreatedTime = line.CreatedTime;
            row.ModifiedBy = line.ModifiedBy;
            row.ModifiedTime = line.ModifiedTime;
            row.Deleted = line.Deleted;
            row.DeletedBy = line.DeletedBy;
            row.DeletedTime = line.DeletedTime;
            row.Enabled = line.Enabled;
            row.Mo = line.Mo;
            row.Po = line.Po;
            row.Remarks = line.Remarks;
            row.ShipmentKey = line.ShipmentKey;
            row.StorerKey = line.StorerKey;
            row.Udf1 = line.Udf1;
            row.Udf2 = line.Udf2;
            row.Udf3 = line.Udf3;
            row.Udf4 = line.Udf4;
            row.Udf5 = line.Udf5;
            return row;
        }
    }
}
