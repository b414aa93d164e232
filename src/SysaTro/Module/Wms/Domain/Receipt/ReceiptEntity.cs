using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Receipt
{
    /// <summary>
    /// 入库单
    /// </summary>
    public class ReceiptEntity : EntityBase<long>
    {
        /// <summary>
        /// ASN单号
        /// </summary>
        public string ReceiptKey { get; set; }

        /// <summary>
        /// 外部单号
        /// </summary>
        public string ExternReceiptKey { get; set; }

        /// <summary>
        /// 入库类型
        /// </summary>
        public string ReceiptType { get; set; }

        /// <summary>
        /// 入库单状态
        /// </summary>
        public ReceiptStatus ReceiptStatus { get; set; }

        /// <summary>
        /// 来源单据类型
        /// </summary>
        public SourceOrderType SourceOrderType { get; set; }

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
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }

        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierCode { get; set; }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName { get; set; }

        /// <summary>
        /// 承运商编码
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
        /// 起运地
        /// </summary>
        public string PlaceOfLoading { get; set; }

        /// <summary>
        /// 抵运地
        /// </summary>
        public string PlaceOfDischarge { get; set; }

        /// <summary>
        /// 预计到货时间
        /// </summary>
        public DateTime? ExpectedReceiptDate { get; set; }

        /// <summary>
        /// 收货时间
        /// </summary>
        public DateTime? ReceiptDate { get; set; }

        /// <summary>
        /// 制单人
        /// </summary>
        public string MakerName { get; set; }

        /// <summary>
        /// 执行人
        /// </summary>
        public string Executer { get; set; }

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 策略
        /// </summary>
        public string Tactics { get; set; }

        /// <summary>
        /// 特殊标识
        /// </summary>
        public string SpecialFlag { get; set; }

        /// <summary>
        /// 抽检类型
        /// </summary>
        public QcType QcType { get; set; }

        /// <summary>
        /// 检验标识
        /// </summary>
        public QcFlag QcFlag { get; set; }

        /// <summary>
        /// 冻结标识
        /// </summary>
        public HoldFlag HoldFlag { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public Enabled Enabled { get; set; }

        /// <summary>
        /// 报文备份ID
        /// </summary>
        public long? MessageBackupId { get; set; }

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
        /// 备注
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 自定义1
        /// </summary>
        public string Udf1 { get; set; }

        /// <summary>
        /// 自定义2
        /// </summary>
        public string Udf2 { get; set; }

        /// <summary>
        /// 自定义3
        /// </summary>
        public string Udf3 { get; set; }

        /// <summary>
        /// 自定义4
        /// </summary>
        public string Udf4 { get; set; }

        /// <summary>
        /// 自定义5
        /// </summary>
        public string Udf5 { get; set; }

        /// <summary>
        /// 库区名称（组盘任务清单）
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// ASN明细ID（组盘任务清单）
        /// </summary>
        public long DetailId { get; set; }

        /// <summary>
        /// 明细货主（组盘任务清单）
        /// </summary>
        public string DetaliStorerKey { get; set; }

        /// <summary>
        /// 物料编号（组盘任务清单）
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 物料名称（组盘任务清单）
        /// </summary>
        public string SkuName { get; set; }

        /// <summary>
        /// 箱号（组盘任务清单）
        /// </summary>
        public string Ctn { get; set; }

        /// <summary>
        /// 待组盘数量（组盘任务清单）
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 包装编码（组盘任务清单）
        /// </summary>
        public string PackKey { get; set; }

        /// <summary>
        /// 托盘类型（组盘任务清单）
        /// </summary>
        public ContainerType ContainerType { get; set; }

        /// <summary>
        /// 批号01（组盘任务清单）
        /// </summary>
        public string Lottable01 { get; set; }

        /// <summary>
        /// 批号02（组盘任务清单）
        /// </summary>
        public string Lottable02 { get; set; }

        /// <summary>
        /// 批号03（组盘任务清单）
        /// </summary>
        public string Lottable03 { get; set; }

        /// <summary>
        /// 批号04（组盘任务清单）
        /// </summary>
        public string Lottable04 { get; set; }

        /// <summary>
        /// 批号05（组盘任务清单）
        /// </summary>
        public string Lottable05 { get; set; }

        /// <summary>
        /// 批号06（组盘任务清单）
        /// </summary>
        public string Lottable06 { get; set; }

        /// <summary>
        /// 批号07（组盘任务清单）
        /// </summary>
        public string Lottable07 { get; set; }

        /// <summary>
        /// 批号08（组盘任务清单）
        /// </summary>
        public string Lottable08 { get; set; }

        /// <summary>
        /// 批号09（组盘任务清单）
        /// </summary>
        public string Lottable09 { get; set; }

        /// <summary>
        /// 批号10（组盘任务清单）
        /// </summary>
        public string Lottable10 { get; set; }

        /// <summary>
        /// 毛重（组盘任务清单）
        /// </summary>
        public decimal? Grossweight { get; set; }

        /// <summary>
        /// 净重（组盘任务清单）
        /// </summary>
        public decimal? Netweight { get; set; }

        /// <summary>
        /// 单价（组盘任务清单）
        /// </summary>
        public decimal? UnitPrice { get; set; }

        /// <summary>
        /// 税率（组盘任务清单）
        /// </summary>
        public decimal? TaxRate { get; set; }
    }
}
