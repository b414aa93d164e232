/*
 * Reads SKU master data: a list ordered by Id, the SKUs flagged Special, and a check of whether a
 * SKU is referenced by special-storage rules. ExistsChild treats the SKU's product group, SKU
 * group and SKU code as candidate flags and looks for any special-storage row whose SpecialFlag
 * equals one of them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.SkuMasterData.Models;
using SysaTro.Module.Wms.Domain.SpecialStorage;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class SkuMasterDataRepository : RepositoryAbstract<SkuMasterDataEntity>, Domain.SkuMasterData.Interfaces.ISkuMasterDataRepository
    {
        public SkuMasterDataRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<SkuMasterDataEntity>> Query(SkuMasterDataQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));

        public Task<IList<SkuMasterDataEntity>> QuerySpecial()
            => Execute(null, async db => (IList<SkuMasterDataEntity>)await Table(db)
                .Where(m => m.Special == YesOrNo.Yes)
                .OrderBy(m => m.Id)
                .ToListAsync());

        public Task<bool> ExistsChild(long id)
            => Execute(null, async db =>
            {
                var sku = await Table(db).Where(m => m.Id == id).FirstOrDefaultAsync();
                if (sku == null) return false;
                // Null or empty values are dropped. With group A, no SKU group and code X, the
                // flags are A and X; with none left, the check returns false without querying.
                var flags = new[] { sku.ProductGroup, sku.SkuGroup, sku.Sku }.Where(f => !string.IsNullOrEmpty(f)).ToList();
                if (flags.Count == 0) return false;
                return await Table<SpecialStorageEntity>(db).Where(m => flags.Contains(m.SpecialFlag)).AnyAsync();
            });
    }
}
