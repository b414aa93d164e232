/*
 * One flat import row that holds both shipment header fields and the fields of a single detail
 * line. MapperConfig maps the same row to a ShipmentAddModel and to a ShipmentDetailAddModel. Both
 * maps skip members that are null or whose string form is empty. Because of this, the nullable
 * members of the row only take effect when they hold a value. The Required attributes set the
 * messages that validation reports for missing fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SysaTro.Lib.Data.Query;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.ShipmentService.ViewModels
{
    /// <summary>
    /// Non-nullable value members always pass the map's condition. An unset ShipmentStatus, QcFlag
    /// or Priority therefore still overwrites the add model's default with the type's default
    /// value. Unset nullable dates and strings leave the add model's defaults in place.
    /// </summary>
    public class ShipmentImportDto
    {
        
        /// <summary>
        /// When the row is validated, a null or empty Sku or PlaceOfLoading fails its Required
        /// check, and so does a null OriginalQty.
        /// </summary>
        [Required(ErrorMessage = "仓库必填")]
        public int WhseId { get; set; }
        [Required(ErrorMessage = "库区必填")]
        public int AreaId { get; set; }
        /// <summary>
        /// A null or empty value leaves ShipmentAddModel.ExternShipmentKey at its string.Empty
        /// default.
        /// </summary>
        public string? ExternShipmentKey { get; set; } 
        //出库单类型
        public string? ShipmentType { get; set; } 
        //订单状态 10新订单，60已分配，20订单部分分配，25订单部分派工，28完成拣货，30拣货中，62部分配送，63完全配送，65配送提交完成，66已发运，70已完成，96取消中，95已取消 
        public ShipmentStatus ShipmentStatus { get; set; } 
        //优先级
        public int Priority { get; set; } 
        //策略, 根据订单的类型，级别，产品，数量等信息，结合系统策略，确定该订单单所使用的分配规则及拣货货物摆放位置
        public string? Tactics { get; set; }
        //货主
        public string StorerKey { get; set; } 
        //订单暂停标志
        public HoldFlag HoldFlag { get; set; } = HoldFlag.Normal;
        //QC标志
        public QcFlag QcFlag { get; set; }
        //制单人
        public string? MakerName { get; set; } 
        //订单日期/下单日期
        public DateTime? OrderDate { get; set; }
        //要求配送日期/交货日期
        public DateTime? DeliveryDate { get; set; }
        //SO单号
        public string? So { get; set; } 
        //采购订单号
        public string? BuyerPo { get; set; } 
        //PO单号
        public string? Po { get; set; } 
        //MO单号
        public string? Mo { get; set; } 
        //收货人/客户代码编码1
        public string? CustomerName { get; set; } 
        //交货人/客户代码编码2
        public string? DeliverName { get; set; } 
        //备用字段1
        public string? Udf1 { get; set; } 
        //备用字段2
        public string? Udf2 { get; set;} 
        //备用字段3
        public string? Udf3 { get; set; } 
        //备用字段4
        public string? Udf4 { get; set; } 
        //备用字段5
        public string? Udf5 { get; set; } 
        //装货站台
        [Required(ErrorMessage = "装货位置必填")]
        public string PlaceOfLoading { get; set; }
        //卸货站台
        public string? PlaceOfDischarge { get; set; } 
        //备注
        public string? Remarks { get; set; } 
        //订单关闭日期
        public DateTime? ClosedDate { get; set; }
        //执行人
        public string Executer { get; set; } 
        //外部行号
        public string? ExternLine { get; set; } 
        //产品ID
        [Required(ErrorMessage = "物料编码必填")]
        public string Sku { get; set; }
        //SKU名称
        public string? SkuName { get; set; } 
        //可替代的产品ID
        public string? AltSku { get; set; } 
        //预计发货数量
        [Required(ErrorMessage = "预计发货数量必填")]
        public decimal? OriginalQty { get; set; }
        //发货数量
        public decimal? ShippedQty { get; set; }
        //系统调整后的数量
        public decimal? AdjustedQty { get; set; }
        //已预分配的数量
        public decimal? QtypreAllocated { get; set; }
        //已分配数量
        public decimal? Qtyallocated { get; set; }
        //已拣货数量
        public decimal? QtyPicked { get; set; }
        //计量单位, PCS、英寸、件等
        public string? Uom { get; set; } 
        //装载单位类型, 集装箱、栈板、货柜、整车、包装箱、个、卷、SET、双
        public ContainerType ContainerType { get; set; } 
        //包装Key
        public string? PackKey { get; set; } 
        //行状态
        public ShipmentDetailStatus ShipmentDetailStatus { get; set; } 
        //实际发货时间
        public DateTime? ActualShipdate { get; set; } 
        //LPN条码号
        public string? Lpn { get; set; }
        //出库箱号
        public string? Ctn { get; set; } 
        //单价
        public decimal? UnitPrice { get; set; } 
        //含税合计金额
        public decimal? TaxTotalAmount { get; set; }
        //PO行号
        public string? PoLine { get; set; } 
        //MO行号
        public string? MoLine { get; set; } 
        //LOTTABLE属性01
        public DateTime? Lottable01 { get; set; } 
        //LOTTABLE属性02
        public DateTime? Lottable02 { get; set; }
        //LOTTABLE属性03
        public string? Lottable03 { get; set; } 
        //LOTTABLE属性04
        public string? Lottable04 { get; set; } 
        //LOTTABLE属性05
        public string? Lottable05 { get; set; } 
        //LOTTABLE属性06
        public string? Lottable06 { get; set; } 
        //LOTTABLE属性07
        public string? Lottable07 { get; set; } 
        //LOTTABLE属性08
        public string? Lottable08 { get; set; } 
        //LOTTABLE属性09
        public string? Lottable09 { get; set; } 
        //LOTTABLE属性10
        public string? Lottable10 { get; set; } 
    }
}
