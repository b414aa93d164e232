using System;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Domain.Stocktake
{
    /// <summary>
    /// 盘点单
    /// </summary>
    public class StocktakeEntity : EntityBase<long>
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public int? WhseId { get; set; }

        /// <summary>
        /// 库区ID
        /// </summary>
        public int? AreaId { get; set; }

        /// <summary>
        /// 盘点单号
        /// </summary>
        public string StockTakeKey { get; set; }

        /// <summary>
        /// 盘点方式
        /// </summary>
        public string StockTakeType { get; set; }

        /// <summary>
        /// 盘点状态
        /// </summary>
        public StockTakeStatus StockTakeStatus { get; set; }

        /// <summary>
        /// 盘点维度
        /// </summary>
        public StockTakeDimension StockTakeDimension { get; set; }

        /// <summary>
        /// 盘点站点
        /// </summary>
        public string StockTakePoint { get; set; }

        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceOrder { get; set; }

        /// <summary>
        /// 盘点储位ID
        /// </summary>
        public int InventoryLocId { get; set; }

        /// <summary>
        /// 储位ID集合
        /// </summary>
        public string InventoryLocIdList { get; set; }

        /// <summary>
        /// 派发时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime FinishTime { get; set; }

        /// <summary>
        /// 盘点方式描述
        /// </summary>
        public string StockTakeTypeDesc { get; set; }

        /// <summary>
        /// 库区名称
        /// </summary>
        public string ExAreaName { get; set; }

        /// <summary>
        /// 储位编码
        /// </summary>
        public string ExLocationCode { get; set; }

        /// <summary>
        /// 容器编码
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 料号
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string SkuName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 关联库存ID
        /// </summary>
        public string RefId { get; set; }
    }
}
