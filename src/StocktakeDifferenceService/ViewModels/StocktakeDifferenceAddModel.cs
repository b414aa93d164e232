using SysaTro.Module.Wms.Domain.EnumCommon;
using System;

namespace SysaTro.Module.Wms.Application.StocktakeDifferenceService.ViewModels
{
    /// <summary>
    /// 盘点差异新增模型
    /// </summary>
    public class StocktakeDifferenceAddModel
    {
        /// <summary>
        /// 盘点差异Key
        /// </summary>
        public string StockTakeKey { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public int? WhseId { get; set; }
        
        /// <summary>
        /// 区域
        /// </summary>
        public int? AreaId { get; set; }
        
        /// <summary>
        /// 库区
        /// </summary>
        public int? ZoneId { get; set; }

        /// <summary>
        /// 来源单据
        /// </summary>
        public string SourceOrder { get; set; }
        
        /// <summary>
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }
    
        /// <summary>
        /// 库位ID
        /// </summary>
        public int? LocId { get; set; }
        
        /// <summary>
        /// 库位类型
        /// </summary>
        public LocationType LocationType { get; set; }
        
        /// <summary>
        /// 批次号
        /// </summary>
        public string Lot { get; set; }
        
        /// <summary>
        /// Lpn
        /// </summary>
        public string Lpn { get; set; }
        
        /// <summary>
        /// Ctn
        /// </summary>
        public string Ctn { get; set; }
        
        /// <summary>
        /// 物料编码
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 包装规格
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
        /// Like every property here, this value reaches the difference and inventory records only
        /// through the name-based AutoMapper maps, so it must keep the same name as its counterpart
        /// on those entities or it is left unset. The quantities are nullable decimals, so a caller
        /// can omit any of them and the model holds null rather than zero. The enum fields and the
        /// two DateTime lottables are not nullable, so when a caller omits them they hold their
        /// default value, not null.
        /// </summary>
        public decimal? QtyPalletizeInProcess { get; set; }
        
        /// <summary>
        /// 数量
        /// </summary>
        public decimal? Qty { get; set; }
        
        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal? QtyExpected { get; set; }
        
        /// <summary>
        /// 待配数量
        /// </summary>
        public decimal? QtyAllocated { get; set; }
        
        /// <summary>
        /// 数量拣货中
        /// </summary>
        public decimal? QtyPicked { get; set; }
        
        /// <summary>
        /// 待移动数量
        /// </summary>
        public decimal? QtyTransfer { get; set; }
        
        /// <summary>
        /// 待移入数量
        /// </summary>
        public decimal? PendingMoveIn { get; set; }
        
        /// <summary>
        /// 暂扣标志
        /// </summary>
        public HoldFlag HoldFlag { get; set; }
        
        /// <summary>
        /// QC标志
        /// </summary>
        public QcFlag QcFlag { get; set; }
        
        /// <summary>
        /// 归档数量
        /// </summary>
        public decimal? ArchiveQty { get; set; }
        
        /// <summary>
        /// 归档日期
        /// </summary>
        public DateTime? ArchiveDate { get; set; }
        
        /// <summary>
        /// 配货工作站号
        /// </summary>
        public int AllocateStationId { get; set; }
        
        /// <summary>
        /// 采购单号
        /// </summary>
        public string Po { get; set; }
        
        /// <summary>
        /// 生产批号
        /// </summary>
        public string Mo { get; set; }
        
        /// <summary>
        /// 库存扩展字段1
        /// </summary>
        public DateTime Lottable01 { get; set; }

        /// <summary>
        /// 库存扩展字段2
        /// </summary>
        public DateTime Lottable02 { get; set; }

        /// <summary>
        /// 库存扩展字段3
        /// </summary>
        public string Lottable03 { get; set; }

        /// <summary>
        /// 库存扩展字段4
        /// </summary>
        public string Lottable04 { get; set; }

        /// <summary>
        /// 库存扩展字段5
        /// </summary>
        public string Lottable05 { get; set; }

        /// <summary>
        /// 库存扩展字段6
        /// </summary>
        public string Lottable06 { get; set; }

        /// <summary>
        /// 库存扩展字段7
        /// </summary>
        public string Lottable07 { get; set; }

        /// <summary>
        /// 库存扩展字段8
        /// </summary>
        public string Lottable08 { get; set; }

        /// <summary>
        /// 库存扩展字段9
        /// </summary>
        public string Lottable09 { get; set; }

        /// <summary>
        /// 库存扩展字段10
        /// </summary>
        public string Lottable10 { get; set; }

        /// <summary>
        /// 查询字段
        /// </summary>
        public string RefId { get; set; }
        
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        
        /// <summary>
        /// 是否可用
        /// </summary>
        public Enabled Enabled { get; set; }
        /// <summary>
        /// 待盘点SN
        /// </summary>
        public string StartPoint { get; set; }
    }
}
