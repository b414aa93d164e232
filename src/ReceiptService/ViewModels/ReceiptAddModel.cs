using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.ReceiptDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.ReceiptService.ViewModels
{
    /// <summary>
    /// 入库单新增实体
    /// </summary>
    public class ReceiptAddModel
    {
        /// <summary>
        /// 入库单主键
        /// </summary>
        public string ReceiptKey { get; set; }

        /// <summary>
        /// 站点ID
        /// </summary>
        public int WhseId { get; set; } = 0;

        /// <summary>
        /// 物理分区
        /// </summary>
        public long AreaId { get; set; } = 0;

        /// <summary>
        /// 逻辑库区ID
        /// </summary>
        public int ZoneId { get; set; } = 0;

        /// <summary>
        /// 外部单号
        /// </summary>
        public string ExternReceiptKey { get; set; } = string.Empty;

        /// <summary>
        /// 入库日期
        /// </summary>
        public DateTime? ReceiptDate { get; set; } = DateTime.Now;

        /// <summary>
        /// 制单人
        /// </summary>
        public string MakerName { get; set; } = string.Empty;

        /// <summary>
        /// 入库类型
        /// </summary>
        public string ReceiptType { get; set; } = "10";

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string Po { get; set; } = string.Empty;

        /// <summary>
        /// 采购订单行
        /// </summary>
        public string PoLine { get; set; } = string.Empty;

        /// <summary>
        /// 生产订单号
        /// </summary>
        public string Mo { get; set; } = string.Empty;

        /// <summary>
        /// 生产订单行
        /// </summary>
        public string MoLine { get; set; } = string.Empty;

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; } = 0;

        /// <summary>
        /// 策略
        /// </summary>
        public string Tactics { get; set; } = string.Empty;

        /// <summary>
        /// 装货位置
        /// </summary>
        public string PlaceOfLoading { get; set; } = string.Empty;

        /// <summary>
        /// 卸货位置
        /// </summary>
        public string PlaceOfDischarge { get; set; } = string.Empty;

        /// <summary>
        /// 货主代码
        /// </summary>
        public string StorerKey { get; set; } = string.Empty;

        /// <summary>
        /// 供应商代码
        /// </summary>
        public string SupplierCode { get; set; } = string.Empty;

        /// <summary>
        /// 供应商名
        /// </summary>
        public string SupplierName { get; set; } = string.Empty;

        /// <summary>
        /// 入库状态
        /// </summary>
        public ReceiptStatus ReceiptStatus { get; set; } = ReceiptStatus.Created;

        /// <summary>
        /// 承运商代码
        /// </summary>
        public string CarrierCode { get; set; } = string.Empty;

        /// <summary>
        /// 承运商电话
        /// </summary>
        public string CarrierPhone { get; set; } = string.Empty;

        /// <summary>
        /// 承运商名称
        /// </summary>
        public string CarrierName { get; set; } = string.Empty;

        /// <summary>
        /// 预计到货日期
        /// </summary>
        public DateTime? ExpectedReceiptDate { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 质检方式
        /// </summary>
        public QcType QcType { get; set; } = QcType.Unchecked;

        /// <summary>
        /// hold状态
        /// </summary>
        public HoldFlag HoldFlag { get; set; } = HoldFlag.Normal;

        /// <summary>
        /// 质检完成
        /// </summary>
        public QcFlag QcFlag { get; set; } = QcFlag.NotCompleted;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf1 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf2 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf3 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf4 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf5 { get; set; } = string.Empty;

        /// <summary>
        /// 单据状态
        /// </summary>
        public Enabled Enabled { get; set; } = Enabled.Default;

        /// <summary>
        /// WMS操作人
        /// </summary>
        public string Executer { get; set; } = "WMS";

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; } = string.Empty;

        /// <summary>
        /// 任务ID
        /// </summary>
        public long? MessageBackupId { get; set; } = 0;

        /// <summary>
        /// 特殊标识
        /// </summary>
        public string SpecialFlag { get; set; } = string.Empty;

        /// <summary>
        /// 入库单明细
        /// </summary>
        public List<ReceiptDetailAddModel> Details { get; set; } = new List<ReceiptDetailAddModel>();

        /// <summary>
        /// 来源单据类型
        /// </summary>
        public SourceOrderType SourceOrderType { get; set; } = SourceOrderType.Normal;
    }

    /// <summary>
    /// 入库单创建实体
    /// </summary>
    public class ReceiptCreateModel
    {
        /// <summary>
        /// 入库单
        /// </summary>
        public ReceiptAddModel ReceiptHeader { get; set; } = new();
    }

    /// <summary>
    /// 文件导入接受对象
    /// </summary>
    public class ReceiptImportDto
    {
        /// <summary>
        /// 站点ID
        /// </summary>
        [Required(ErrorMessage = "仓库必填")]
        [Range(1, long.MaxValue, ErrorMessage = "仓库必填")]
        public long WhseId { get; set; } = 0;

        /// <summary>
        /// 物理库区ID
        /// </summary>
        [Required(ErrorMessage = "库区必填")]
        [Range(1, long.MaxValue, ErrorMessage = "库区必填")]
        public long AreaId { get; set; } = 0;

        /// <summary>
        /// 外部单号
        /// </summary>
        public string ExternReceiptKey { get; set; } = string.Empty;

        /// <summary>
        /// 入库类型
        /// </summary>
        public string ReceiptType { get; set; } = "10";

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string Po { get; set; } = string.Empty;

        /// <summary>
        /// 生产订单号
        /// </summary>
        public string Mo { get; set; } = string.Empty;

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; } = 0;

        /// <summary>
        /// 策略
        /// </summary>
        public string? Tactics { get; set; }

        /// <summary>
        /// 装货位置
        /// </summary>
        [Required(ErrorMessage = "装货位置必填")]
        public string PlaceOfLoading { get; set; }

        /// <summary>
        /// 卸货位置
        /// </summary>
        public string? PlaceOfDischarge { get; set; }

        /// <summary>
        /// 货主代码
        /// </summary>
        public string StorerKey { get; set; } = string.Empty;

        /// <summary>
        /// 供应商代码
        /// </summary>
        public string SupplierCode { get; set; } = string.Empty;

        /// <summary>
        /// 入库状态
        /// </summary>
        public ReceiptStatus ReceiptStatus { get; set; } = ReceiptStatus.Created;

        /// <summary>
        /// 承运商代码
        /// </summary>
        public string CarrierCode { get; set; } = string.Empty;

        /// <summary>
        /// 预计到货日期
        /// </summary>
        public DateTime? ExpectedReceiptDate { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 质检方式
        /// </summary>
        public QcType QcType { get; set; } = QcType.Unchecked;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf1 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf2 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf3 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf4 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf5 { get; set; } = string.Empty;

        /// <summary>
        /// WMS操作人
        /// </summary>
        public string Executer { get; set; } = "WMS";

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; } = string.Empty;

        /// <summary>
        /// 特殊标识
        /// </summary>
        public string SpecialFlag { get; set; } = string.Empty;

        /// <summary>
        /// 外部单号行
        /// </summary>
        public string ExternLine { get; set; } = string.Empty;

        /// <summary>
        /// 采购订单行
        /// </summary>
        public string PoLine { get; set; } = string.Empty;

        /// <summary>
        /// 生产订单行
        /// </summary>
        public string MoLine { get; set; } = string.Empty;

        /// <summary>
        /// 物料编码
        /// </summary>
        [Required(ErrorMessage = "物料编码必填")]
        public string Sku { get; set; } = string.Empty;

        /// <summary>
        /// 物料名称
        /// </summary>
        public string SkuName { get; set; } = string.Empty;

        /// <summary>
        ///备用物料
        /// </summary>
        public string AltSku { get; set; } = string.Empty;

        /// <summary>
        /// 入库单明细状态
        /// </summary>
        public ReceiptDetailStatus ReceiptDetailStatus { get; set; } = ReceiptDetailStatus.Created;

        /// <summary>
        /// 预计数量
        /// </summary>
        [Required(ErrorMessage = "预计数量必填")]
        public decimal? QtyExpected { get; set; }

        /// <summary>
        /// 送货单上数量
        /// </summary>
        public decimal? QtyReceived { get; set; }

        /// <summary>
        /// 单位:从SKU数据中读取
        /// </summary>
        public string Uom { get; set; } = string.Empty;

        /// <summary>
        /// 单位换算:从SKU数据中读取
        /// </summary>
        public string PackKey { get; set; } = "1-1-1-1";

        /// <summary>
        /// 箱容器型号
        /// </summary>
        public ContainerType ContainerType { get; set; } = ContainerType.Box;

        /// <summary>
        /// 供应商箱号
        /// </summary>
        public string Ctn { get; set; }

        /// <summary>
        /// 托盘号
        /// </summary>
        public string Lpn { get; set; } = string.Empty;

        /// <summary>
        /// 入库详细之后存放的货道
        /// </summary>
        public long? ToLoc { get; set; }

        /// <summary>
        /// 入库后的目标批次
        /// </summary>
        public string ToLot { get; set; } = string.Empty;

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? Lottable01 { get; set; } = DateTime.Now;

        /// <summary>
        /// 入库日期
        /// </summary>
        public DateTime? Lottable02 { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// wms生成的批次号
        /// </summary>
        public string Lottable03 { get; set; } = string.Empty;

        /// <summary>
        /// 供应商批次号
        /// </summary>
        public string Lottable04 { get; set; } = string.Empty;

        /// <summary>
        /// 厂商批次号
        /// </summary>
        public string Lottable05 { get; set; } = string.Empty;

        /// <summary>
        /// 客户批次
        /// </summary>
        public string Lottable06 { get; set; } = string.Empty;

        /// <summary>
        /// 版本
        /// </summary>
        public string Lottable07 { get; set; } = string.Empty;

        /// <summary>
        /// 批号
        /// </summary>
        public string Lottable08 { get; set; } = string.Empty;

        /// <summary>
        /// 入供应商批次
        /// </summary>
        public string Lottable09 { get; set; } = string.Empty;

        /// <summary>
        /// 合格证
        /// </summary>
        public string Lottable10 { get; set; } = string.Empty;

        /// <summary>
        /// 毛重
        /// </summary>
        public decimal? Grossweight { get; set; }

        /// <summary>
        /// 净重
        /// </summary>
        public decimal? Netweight { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal? UnitPrice { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public decimal? TaxRate { get; set; }
    }

    /// <summary>
    /// 入库单新增实体
    /// </summary>
    public class ReceiptDto
    {
        /// <summary>
        /// 入库单Id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// 入库单主键
        /// </summary>
        public string ReceiptKey { get; set; }

        /// <summary>
        /// 站点ID
        /// </summary>
        public int WhseId { get; set; } = 0;

        /// <summary>
        /// 物理分区
        /// </summary>
        public long AreaId { get; set; } = 0;

        /// <summary>
        /// 外部单号
        /// </summary>
        public string ExternReceiptKey { get; set; } = string.Empty;

        /// <summary>
        /// 入库日期
        /// </summary>
        public DateTime? ReceiptDate { get; set; } = DateTime.Now;

        /// <summary>
        /// 制单人
        /// </summary>
        public string MakerName { get; set; } = string.Empty;

        /// <summary>
        /// 入库类型
        /// </summary>
        public string ReceiptType { get; set; } = "10";

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string Po { get; set; } = string.Empty;

        /// <summary>
        /// 生产订单号
        /// </summary>
        public string Mo { get; set; } = string.Empty;

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority { get; set; } = 0;

        /// <summary>
        /// 策略
        /// </summary>
        public string Tactics { get; set; } = string.Empty;

        /// <summary>
        /// 装货位置
        /// </summary>
        public string PlaceOfLoading { get; set; } = string.Empty;

        /// <summary>
        /// 卸货位置
        /// </summary>
        public string PlaceOfDischarge { get; set; } = string.Empty;

        /// <summary>
        /// 货主代码
        /// </summary>
        public string StorerKey { get; set; } = string.Empty;

        /// <summary>
        /// 供应商代码
        /// </summary>
        public string SupplierCode { get; set; } = string.Empty;

        /// <summary>
        /// 供应商名
        /// </summary>
        public string SupplierName { get; set; } = string.Empty;

        /// <summary>
        /// 入库状态
        /// </summary>
        public ReceiptStatus ReceiptStatus { get; set; } = ReceiptStatus.Created;

        /// <summary>
        /// 承运商代码
        /// </summary>
        public string CarrierCode { get; set; } = string.Empty;

        /// <summary>
        /// 承运商电话
        /// </summary>
        public string CarrierPhone { get; set; } = string.Empty;

        /// <summary>
        /// 承运商名称
        /// </summary>
        public string CarrierName { get; set; } = string.Empty;

        /// <summary>
        /// 预计到货日期
        /// </summary>
        public DateTime? ExpectedReceiptDate { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 质检方式
        /// </summary>
        public QcType QcType { get; set; } = QcType.Unchecked;

        /// <summary>
        /// hold状态
        /// </summary>
        public HoldFlag HoldFlag { get; set; } = HoldFlag.Normal;

        /// <summary>
        /// 质检完成
        /// </summary>
        public QcFlag QcFlag { get; set; } = QcFlag.NotCompleted;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf1 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf2 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf3 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf4 { get; set; } = string.Empty;

        /// <summary>
        /// 自定义属性列
        /// </summary>
        public string Udf5 { get; set; } = string.Empty;

        /// <summary>
        /// 单据状态
        /// </summary>
        public Enabled Enabled { get; set; } = Enabled.Default;

        /// <summary>
        /// WMS操作人
        /// </summary>
        public string Executer { get; set; } = "WMS";

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; } = string.Empty;

        /// <summary>
        /// 任务ID
        /// </summary>
        public long? MessageBackupId { get; set; } = 0;

        /// <summary>
        /// 特殊标识
        /// </summary>
        public string SpecialFlag { get; set; } = string.Empty;

        /// <summary>
        /// 入库单明细
        /// </summary>
        public List<ReceiptDetailDto> Details { get; set; } = new List<ReceiptDetailDto>();

        /// <summary>
        /// 来源单据类型
        /// </summary>
        public SourceOrderType SourceOrderType { get; set; } = SourceOrderType.Normal;
    }

    /// <summary>
    ///  入库单创建实体
    /// </summary>
    public class ReceiptCreateDto
    {
        /// <summary>
        /// 入库单
        /// </summary>
        public ReceiptDto ReceiptHeader { get; set; } = new();
    }
}
