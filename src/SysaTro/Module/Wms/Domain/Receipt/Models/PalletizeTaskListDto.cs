using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Receipt.Models;

/// <summary>
/// Flat row describing one goods-receipt line for palletizing: receipt header, zone, SKU, lot
/// attributes and pricing in one object. Po, Mo, PoLine and MoLine default to an empty string so
/// they are never null when unset; the other strings and the nullable decimals can be null.
/// </summary>
public class PalletizeTaskListDto
{
    /// <summary>
    ///     库区ID
    /// </summary>
    public long AreaId { get; set; }
    
    /// <summary>
    ///     库区名称
    /// </summary>
    public string AreaName { get; set; }

    /// <summary>
    ///     ASN单号
    /// </summary>
    public string ReceiptKey { get; set; }

    /// <summary>
    ///     起运地
    /// </summary>
    public string PlaceOfLoading { get; set; }
    
    /// <summary>
    ///     抵运地
    /// </summary>
    public string PlaceOfDischarge { get; set; }
    
    /// <summary>
    ///     供应商编码
    /// </summary>
    public string SupplierCode { get; set; }
    
    /// <summary>
    ///     供应商名称
    /// </summary>
    public string SupplierName { get; set; }

    /// <summary>
    ///     抽检类型
    /// </summary>
    public QcType QcType { get; set; }

    /// <summary>
    ///     ASN明细工序号
    /// </summary>
    public long DetailId { get; set; }

    /// <summary>
    ///     物料对应的货主
    /// </summary>
    public string DetaliStorerKey { get; set; }
    
    /// <summary>
    ///     物料编号
    /// </summary>
    public string Sku { get; set; }
    
    /// <summary>
    ///     物料名称
    /// </summary>
    public string SkuName { get; set; }

    /// <summary>
    ///     PO
    /// </summary>
    public string Po { get; set; } = string.Empty;

    /// <summary>
    ///     MO
    /// </summary>
    public string Mo { get; set; } = string.Empty;

    /// <summary>
    ///     PO行号
    /// </summary>
    public string PoLine { get; set; } = string.Empty;

    /// <summary>
    ///     MO行号
    /// </summary>
    public string MoLine { get; set; } = string.Empty;

    /// <summary>
    ///     箱号
    ///     行号+箱点+09000（零九千）105 00 01产品条码条码:105 00 02箱号
    /// </summary>
    public string Ctn { get; set; }
    
    /// <summary>
    ///     包装数量（件数）
    /// </summary>
    public decimal Qty { get; set; }
    
    /// <summary>
    ///     包装编码()
    /// </summary>
    public string PackKey { get; set; }
    
    /// <summary>
    ///     托盘类型
    /// </summary>
    public ContainerType ContainerType { get; set; }
    
    /// <summary>
    ///     批号01--车牌号
    /// </summary>
    public string Lottable01 { get; set; }
    
    /// <summary>
    ///     批号02--司机编号
    /// </summary>
    public string Lottable02 { get; set; }
    
    /// <summary>
    ///     批号03--车间
    /// </summary>
    public string Lottable03 { get; set; }
    
    /// <summary>
    ///     批号04--供应商产品日期
    /// </summary>
    public string Lottable04 { get; set; }
    
    /// <summary>
    ///     批号05--产品工厂产品日期
    /// </summary>
    public string Lottable05 { get; set; }
    
    /// <summary>
    ///     批号06--入库时间
    /// </summary>
    public string Lottable06 { get; set; }
    
    /// <summary>
    ///     批号07--产品条码
    /// </summary>
    public string Lottable07 { get; set; }
    
    /// <summary>
    ///     批号08-PO单号
    /// </summary>
    public string Lottable08 { get; set; }

    /// <summary>
    ///     批号09-PO行
    /// </summary>
    public string Lottable09 { get; set; }

    /// <summary>
    ///     批号10--
    /// </summary>
    public string Lottable10 { get; set; }

    /// <summary>
    ///     毛重
    /// </summary>
    public decimal? Grossweight { get; set; }

    /// <summary>
    ///     净重
    /// </summary>
    public decimal? Netweight { get; set; }

    /// <summary>
    ///     单价，源头的送货单，源头的订单上面送货收来的物料，筛选优先级：物料供应商Sku，物料Sku，有单价的SKU，无单价
    /// </summary>
    public decimal? UnitPrice { get; set; }

    /// <summary>
    ///     税率，入库单上面的税率
    /// </summary>
    public decimal? TaxRate { get; set; }
}
