/*
 * Reads stocktake difference rows; its single query passes the model to the base repository's
 * QueryPaged and orders the rows by Id, adding no filter of its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.StocktakeDifference;
using SysaTro.Module.Wms.Domain.StocktakeDifference.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class StocktakeDifferenceRepository : RepositoryAbstract<StocktakeDifferenceEntity>, IStocktakeDifferenceRepository
    {
        public StocktakeDifferenceRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<StocktakeDifferenceEntity>> Query(StocktakeDifferenceQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
