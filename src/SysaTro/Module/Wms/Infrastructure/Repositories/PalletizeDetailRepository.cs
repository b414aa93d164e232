using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.PalletizeDetail;
using SysaTro.Module.Wms.Domain.PalletizeDetail.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class PalletizeDetailRepository : RepositoryAbstract<PalletizeDetailEntity>, IPalletizeDetailRepository
    {
        public PalletizeDetailRepository(WmsDbContext context) : base(context)
        {
        }

        /// <summary>
        /// With a PalletizeKey, every detail of that pallet is returned (callers build inventory
        /// from them), so paging is switched off.
        /// </summary>
        public Task<IList<PalletizeDetailEntity>> Query(PalletizeDetailQueryModel model)
        {
            if (string.IsNullOrEmpty(model.PalletizeKey))
            {
                return QueryPaged(model, q => q.OrderBy(m => m.Id));
            }
            var palletizeKey = model.PalletizeKey;
            model.IsPaging = false;
            return QueryPaged(model, q => q.Where(m => m.PalletizeKey == palletizeKey).OrderBy(m => m.Id));
        }
    }
}
