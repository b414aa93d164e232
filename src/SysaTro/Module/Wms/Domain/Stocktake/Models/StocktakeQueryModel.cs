using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.Stocktake.Models
{
    /// <summary>
    /// 盘点查询模型
    /// </summary>
    public class StocktakeQueryModel : QueryModel
    {
        /// <summary>
        /// 盘点单号
        /// </summary>
        public string StockTakeKey { get; set; }

        /// <summary>
        /// 盘点储位ID
        /// </summary>
        public int InventoryLocId { get; set; }

        /// <summary>
        /// 盘点维度
        /// </summary>
        public StockTakeDimension StockTakeDimension { get; set; }

        /// <summary>
        /// 盘点站点编码
        /// </summary>
        public string StockTakeStation { get; set; }
    }
}
