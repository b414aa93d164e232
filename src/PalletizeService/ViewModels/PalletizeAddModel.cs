using SysaTro.Lib.Data.Abstractions.Attributes;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain.EnumCommon;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Application.PalletizeDetailService.ViewModels;

namespace SysaTro.Module.Wms.Application.PalletizeService.ViewModels
{
    /// <summary>
    /// Header of a palletizing order as it is received. The defaults below are what the entity gets
    /// when the caller leaves a field unset.
    /// </summary>
    public class PalletizeAddModel
    {
        /// <summary>
        /// 外部单号
        /// </summary>
        public string ReceiptKey { get; set; }
        /// <summary>
        /// 组盘单头记录类型
        /// </summary>
        public string ParentEntity { get; set; }

        /// <summary>
        /// 原始单号自增长ID
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 组盘单号
        /// </summary>
        public string PalletizeKey { get; set; }

        /// <summary>
        /// 包装方案
        /// </summary>
        public string PackKey { get; set; }

        /// <summary> 仓库  </summary>
        public int WhseId { get; set; } = 0;

        /// <summary>
        /// 库区主键
        /// </summary>
        public int AreaId { get; set; } = 0;

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }

        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType ContainerType { get; set; } = ContainerType.PL;

        /// <summary>
        /// 托盘编码
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 箱号
        /// </summary>
        public string Ctn { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string SkuName { get; set; }

        /// <summary>
        /// 替代品
        /// </summary>
        public string AltSku { get; set; }

        /// <summary>
        /// 物料条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public string Uom { get; set; } = string.Empty;

        /// <summary>
        /// 总数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 抽检标记
        /// </summary>
        public QcFlag ConditionCode { get; set; } = QcFlag.Qualified;

        /// <summary>
        /// 抽检结果 Y:通过 N:不通过 B:加严
        /// </summary>
        public YesOrNo CrossFlag { get; set; } = YesOrNo.No;

        /// <summary>
        /// 最近抽检时间
        /// </summary>
        public DateTime? CrossTime { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 报检上架 Y:已报检 N:未报检
        /// </summary>
        public YesOrNo QuestFlag { get; set; } = YesOrNo.No;

        /// <summary>
        /// 最近报检时间
        /// </summary>
        public DateTime? QuestTime { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 库存属性标记 Y：优先入库 N：默认状态
        /// </summary>
        public YesOrNo StorageFlag { get; set; } = YesOrNo.No;

        /// <summary>
        /// 最近库存特殊属性设置时间
        /// </summary>
        public DateTime? StorageTime { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 专供批次，如：KA），共享则为空
        /// </summary>
        public string SpecialFlag { get; set; } = string.Empty;

        /// <summary>
        /// 起算日期
        /// </summary>
        public DateTime StandingStartTime { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 库存起算时间
        /// </summary>
        public DateTime InventoryStartTime { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 库存年限
        /// </summary>
        [PrecisionAttribute]
        public decimal? InventoryDuration { get; set; }

        /// <summary>
        /// 数据状态 1：正常 2：冻结 9：作废
        /// </summary>
        public Enabled Enabled { get; set; } = Enabled.Normal;

        /// <summary>
        /// 入库批次
        /// </summary>
        public string ReceiptLot { get; set; } = string.Empty;

        /// <summary>
        /// PO
        /// </summary>
        public string Po { get; set; } = string.Empty;

        /// <summary>
        /// POLine
        /// </summary>
        public string PoLine { get; set; } = string.Empty;

        /// <summary>
        /// MO
        /// </summary>
        public string Mo { get; set; } = string.Empty;

        /// <summary>
        /// MOLine
        /// </summary>
        public string MoLine { get; set; } = string.Empty;

        /// <summary>
        /// 进货级别
        /// </summary>
        public string Lottable03 { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string Lottable04 { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public string Lottable05 { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string Lottable06 { get; set; }

        /// <summary>
        /// 软件编码
        /// </summary>
        public string Lottable07 { get; set; }

        /// <summary>
        /// 代表区域
        /// </summary>
        public string Lottable08 { get; set; }

        /// <summary>
        /// 移仓批次
        /// </summary>
        public string Lottable09 { get; set; }

        /// <summary>
        /// 批次属性
        /// </summary>
        public string Lottable10 { get; set; }

        /// <summary>
        /// 入库日期
        /// </summary>
        public DateTime? Lottable01 { get; set; } = DateTime.Now;

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? Lottable02 { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 装货库位
        /// </summary>
        public string LocOfLoading { get; set; }

        /// <summary>
        /// 卸货库位
        /// </summary>
        public string LocOfDischarge { get; set; }

        /// <summary>
        /// 配送节点
        /// </summary>
        public string LocOfDelivery { get; set; }

        /// <summary>
        /// 客户自定义数据1
        /// </summary>
        public string Udf01 { get; set; } = string.Empty;

        /// <summary>
        /// 客户自定义数据2
        /// </summary>
        public string Udf02 { get; set; } = string.Empty;

        /// <summary>
        /// 客户自定义数据3
        /// </summary>
        public string Udf03 { get; set; } = string.Empty;

        /// <summary>
        /// 推荐巷道（上架用）
        /// </summary>
        public int? ToLane { get; set; }

        /// <summary>
        /// 推荐分区（上架用）
        /// </summary>
        public int? ToZone { get; set; }

        /// <summary>
        /// 推荐库位（上架用）
        /// </summary>
        public int? ToLoc { get; set; }

        /// <summary>
        /// 上架策略
        /// </summary>
        public string Tactics { get; set; }

        /// <summary>
        /// 备注（如：退货原因）
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 参照批次
        /// </summary>
        public string RefLot { get; set; }

        /// <summary>
        /// 目标批次
        /// </summary>
        public string ToLot { get; set; }

        /// <summary>
        /// 原始入库批次
        /// </summary>
        public string RefReceiptLot { get; set; }

        /// <summary>
        /// Marked with PrecisionAttribute, as are Netweight and both unit prices.
        /// </summary>
        [PrecisionAttribute]
        public decimal Grossweight { get; set; }

        [PrecisionAttribute]
        public decimal Netweight { get; set; }

        [PrecisionAttribute]
        public decimal TaxUnitPrice { get; set; }

        [PrecisionAttribute]
        public decimal NoTaxUnitPrice { get; set; }

        /// <summary>
        /// Defaults to "WMS" when the caller sets nothing.
        /// </summary>
        public string Executer { get; set; } = "WMS";

        /// <summary>
        /// Lines carried with the header. PalletizeCreateModel also has its own Details list, so a
        /// caller can fill either one.
        /// </summary>
        public List<PalletizeDetailAddModel> Details { get; set; } = new List<PalletizeDetailAddModel>();
    }
}
