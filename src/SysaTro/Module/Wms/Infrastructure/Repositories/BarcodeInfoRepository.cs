/*
 * Gives barcode info records a paged query whose only shaping, passed to QueryPaged with the
 * model, is an ordering by Id, so pages come back in a stable order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.BarcodeInfo;
using SysaTro.Module.Wms.Domain.BarcodeInfo.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class BarcodeInfoRepository : RepositoryAbstract<BarcodeInfoEntity>, IBarcodeInfoRepository
    {
        public BarcodeInfoRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<BarcodeInfoEntity>> Query(BarcodeInfoQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));
    }
}
