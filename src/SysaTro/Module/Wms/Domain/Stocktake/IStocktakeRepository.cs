using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Stocktake.Models;

namespace SysaTro.Module.Wms.Domain.Stocktake
{
    /// <summary>
    /// 盘点仓储
    /// </summary>
    public interface IStocktakeRepository : IRepository<StocktakeEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<StocktakeEntity>> Query(StocktakeQueryModel model);

        /// <summary>
        /// 盘点任务：已派发的盘点单，带库区名称、储位编码与容器编码（分页，设置总数）
        /// </summary>
        Task<IList<StocktakeEntity>> StockTakeTaskList(StocktakeQueryModel model);
    }
}
