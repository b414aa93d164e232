using System.ComponentModel.DataAnnotations;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain;
using SysaTro.Lib.Utils.Core;
using System;
using SysaTro.Lib.Mapper.AutoMapper;
using PrecisionAttribute = SysaTro.Lib.Data.Abstractions.Attributes.PrecisionAttribute;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Lib.Data.Abstractions.Attributes;

namespace SysaTro.Module.Wms.Application.InventoryService.ViewModels
{
    /// <summary>
    /// Input for a new stock record. Several members start with non-empty values, so under the
    /// skip-empty rule they always reach the entity unless a caller sets them to null or empty.
    /// </summary>
    public class InventoryAddModel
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
        /// 子库存ID
        /// </summary>
        public int ZoneId { get; set; }
        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceOrder { get; set; }
        /// <summary>
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }
        /// <summary>
        /// 库位
        /// </summary>
        public int LocId { get; set; }
        /// <summary>
        /// 容器代码
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 库存单元编码
        /// </summary>
        public string Ctn { get; set; }
        /// <summary>
        /// 物料代码
        /// </summary>
        public string Sku { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string SkuName { get; set; }
        /// <summary>
        /// 替代物料代码
        /// </summary>
        public string AltSku { get; set; }
        /// <summary>
        /// 库存批次
        /// </summary>
        public string Lot { get; set; }
        /// <summary>
        /// 接收批次
        /// </summary>
        public string ReceiptLot { get; set; }
        /// <summary>
        /// 包装码
        /// </summary>
        public string Packkey { get; set; }
        /// <summary>
        /// 单位代码
        /// </summary>
        public string Uom { get; set; }
        /// <summary>
        /// 托盘上架中数量
        /// </summary>
        public decimal QtyPalletizeInProcess { get; set; }
        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 预期数量
        /// </summary>
        public decimal QtyExpected { get; set; }
        /// <summary>
        /// 已分配
        /// </summary>
        public decimal QtyAllocated { get; set; }
        /// <summary>
        /// 已拣选
        /// </summary>
        public decimal QtyPicked { get; set; }
        /// <summary>
        /// 已转移
        /// </summary>
        public decimal QtyTransfer { get; set; }
        /// <summary>
        /// 入库待移动
        /// </summary>
        public decimal PendingMoveIn { get; set; }
        /// <summary>
        /// 冻结状态
        /// </summary>
        public HoldFlag HoldFlag { get; set; } = HoldFlag.Normal;
        /// <summary>
        /// 质检标识
        /// </summary>
        public QcFlag QcFlag { get; set; }
        /// <summary>
        /// 存档数量
        /// </summary>
        public decimal ArchiveQty { get; set; }
        /// <summary>
        /// 存档日期
        /// </summary>
        public DateTime? ArchiveDate { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 分拣工作站ID
        /// </summary>
        public int? AllocateStationId { get; set; } = 0;

        /// <summary>
        /// 采购单号
        /// </summary>
        public string Po { get; set; } = string.Empty;

        /// <summary>
        /// 采购单行号
        /// </summary>
        public string PoLine { get; set; } = string.Empty;

        /// <summary>
        /// 制令单号
        /// </summary>
        public string Mo { get; set; } = string.Empty;

        /// <summary>
        /// 制令单行号
        /// </summary>
        public string MoLine { get; set; } = string.Empty;
       
        /// <summary>
        /// 库龄标识
        /// </summary>
        public string Lottable03 { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public string Lottable04 { get; set; } 
        /// <summary>
        /// 失效日期
        /// </summary>
        public string Lottable05 { get; set; }
        /// <summary>
        /// 供应商批次
        /// </summary>
        public string Lottable06 { get; set; }
        /// <summary>
        /// 自定义批次
        /// </summary>
        public string Lottable07 { get; set; }
        /// <summary>
        /// 检验单号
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
        /// 到货时间
        /// </summary>
        public DateTime Lottable01 { get; set; } = DateTime.Now;
        /// <summary>
        /// 复检时间
        /// </summary>
        public DateTime Lottable02 { get; set; } = DateTimeHelper.DefaultTime;
        /// <summary>
        /// 自定义字段1
        /// </summary>
        public string Udf01 { get; set; } = string.Empty;
        /// <summary>
        /// 自定义字段2
        /// </summary>
        public string Udf02 { get; set; } = string.Empty;
        /// <summary>
        /// 自定义字段3
        /// </summary>
        public string Udf03 { get; set; } = string.Empty;
        /// <summary>
        /// 毛重
        /// </summary>
        [Precision]
        public decimal Grossweight { get; set; }
        /// <summary>
        /// 净重
        /// </summary>
        [Precision]
        public decimal Netweight { get; set; }
        /// <summary>
        /// 含税单价
        /// </summary>
        [Precision]
        public decimal TaxUnitPrice { get; set; }
        /// <summary>
        /// 未税单价
        /// </summary>
        [Precision]
        public decimal NoTaxUnitPrice { get; set; }
        /// <summary>
        /// 库龄
        /// </summary>
        [Precision]
        public decimal InventoryDuration { get; set; }
        /// <summary>
        /// 开始计算呆滞期时间
        /// </summary>
        public DateTime StandingStartTime { get; set; } = DateTimeHelper.DefaultTime;
        /// <summary>
        /// 开始计算库龄时间
        /// </summary>
        public DateTime InventoryStartTime { get; set; } = DateTimeHelper.DefaultTime;
        /// <summary>
        /// 货位类型
        /// </summary>
        public LocationType LocationType { get; set; } = LocationType.Normal;

        /// <summary>
        /// 容器类型
        /// </summary>
        public ContainerType ContainerType { get; set; } = ContainerType.Charge;
    }
}
