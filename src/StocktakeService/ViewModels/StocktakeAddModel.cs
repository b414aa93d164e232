using System;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Lib.Utils.Core.Helpers;

namespace SysaTro.Module.Wms.Application.StocktakeService.ViewModels
{
    /// <summary>
    /// Defaults to "40" counting type, SKU dimension, initialization status and zero ids, so fields
    /// omitted by the caller map onto the entity as those values rather than null. Location ids
    /// travel as one string in InventoryLocIdList, and start and finish times default to the
    /// helper's default time.
    /// </summary>
    public class StocktakeAddModel
    {
        /// <summary>
        /// 仓库Id
        /// </summary>
        public int? WhseId { get; set; } = 0;

        /// <summary>
        /// 区域Id
        /// </summary>
        public int? AreaId { get; set; } = 0;

        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceOrder { get; set; }

        /// <summary>
        /// 盘点方式
        /// </summary>
        public string StockTakeType { get; set; } = "40";

        /// <summary>
        /// 盘点状态
        /// </summary>
        public StockTakeStatus StockTakeStatus { get; set; } = StockTakeStatus.Initialization;

        /// <summary>
        /// 盘点单编号
        /// </summary>
        public string StockTakeKey { get; set; }

        /// <summary>
        /// 盘点维度
        /// 10：SKU，20：SKU+批次，30：LPN，40: 库位维度，50：SKU+LPN
        /// </summary>
        public StockTakeDimension StockTakeDimension { get; set; } = StockTakeDimension.SKU;

        /// <summary>
        /// 仓库库位Id
        /// </summary>
        public int? InventoryLocId { get; set; } = 0;

        /// <summary>
        /// 库位id列表
        /// </summary>
        public string InventoryLocIdList { get; set; }

        /// <summary>
        /// 盘点时间
        /// </summary>
        public DateTime? StartTime { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? FinishTime { get; set; } = DateTimeHelper.DefaultTime;

        /// <summary>
        /// 盘点点数列表
        /// </summary>
        public string StockTakePoint { get; set; }
    }
}
