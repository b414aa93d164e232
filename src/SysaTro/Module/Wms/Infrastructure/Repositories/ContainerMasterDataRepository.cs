/*
 * Gives container master data a paged query through the shared repository base; the shaping handed
 * to QueryPaged with the model adds nothing but an ordering by Id, which keeps pages stable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.ContainerMasterData;
using SysaTro.Module.Wms.Domain.ContainerMasterData.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class ContainerMasterDataRepository : RepositoryAbstract<ContainerMasterDataEntity>, IContainerMasterDataRepository
    {
        public ContainerMasterDataRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<ContainerMasterDataEntity>> Query(ContainerMasterDataQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
