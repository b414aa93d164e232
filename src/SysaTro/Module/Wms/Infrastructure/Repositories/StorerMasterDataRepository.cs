/*
 * Reads storer master data through QueryPaged, optionally narrowed by storer type and always
 * ordered by Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.StorerMasterData;
using SysaTro.Module.Wms.Domain.StorerMasterData.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class StorerMasterDataRepository : RepositoryAbstract<StorerMasterDataEntity>, IStorerMasterDataRepository
    {
        public StorerMasterDataRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<StorerMasterDataEntity>> Query(StorerMasterDataQueryModel model)
            => QueryPaged(model, q =>
            {
                // A null StorerType leaves every type in; a value restricts rows to exactly that
                // type.
                if (model.StorerType.HasValue) q = q.Where(m => m.StorerType == model.StorerType.Value);
                return q.OrderBy(m => m.Id);
            });
    }
}
