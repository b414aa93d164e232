using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.StocktakeDifference.Models;

namespace SysaTro.Module.Wms.Domain.StocktakeDifference
{
    /// <summary>
    /// 盘点差异仓储
    /// </summary>
    public interface IStocktakeDifferenceRepository : IRepository<StocktakeDifferenceEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<StocktakeDifferenceEntity>> Query(StocktakeDifferenceQueryModel model);
    }
}
