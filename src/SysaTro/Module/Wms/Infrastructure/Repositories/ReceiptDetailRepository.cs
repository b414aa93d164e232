/*
 * Reads receipt detail rows. It offers a generic list ordered by Id, the open lines of one SKU
 * joined to their receipt header and projected into PalletCombinationModel, and every line of one
 * SKU. Each query runs through the base repository's Execute or QueryPaged and returns a fully
 * materialized list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.ReceiptDetail;
using SysaTro.Module.Wms.Domain.ReceiptDetail.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class ReceiptDetailRepository : RepositoryAbstract<ReceiptDetailEntity>, IReceiptDetailRepository
    {
        public ReceiptDetailRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<ReceiptDetailEntity>> Query(ReceiptDetailQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));

        /// <summary>
        /// The receipt lines of the SKU not yet fully received, with their receipt header.
        /// </summary>
        public Task<IList<PalletCombinationModel>> QueryDGAsync(string sku)
            => Execute(null, async db => (IList<PalletCombinationModel>)await (
                from d in Table(db)
                join r in db.GetTable<ReceiptEntity>() on d.ParentId equals r.Id
                where !r.Deleted && d.Sku == sku && d.QtyExpected > d.QtyReceived
                orderby r.Id, d.ReceiptLine
                select new PalletCombinationModel
                {
                    // A line is kept here only if its expected quantity exceeds its received one:
                    // expected 10 and received 4 is kept, while expected 10 and received 10 is
                    // skipped. Rows come ordered by receipt Id, then receipt line.
                    ReceiptId = r.Id,
                    ReceiptKey = r.ReceiptKey,
                    ExternReceiptKey = r.ExternReceiptKey,
                    DetailId = d.Id,
                    ReceiptLine = d.ReceiptLine,
                    StorerKey = d.StorerKey,
                    Sku = d.Sku,
                    SkuName = d.SkuName,
                    Lpn = d.Lpn,
                    Ctn = d.Ctn,
                    QtyExpected = d.QtyExpected,
                    QtyReceived = d.QtyReceived
                }).ToListAsync());

        /// <summary>
        /// Unlike QueryDGAsync, this applies no quantity or header filter and returns every detail
        /// row whose Sku equals the argument, ordered by Id. A SKU with no lines yields an empty
        /// list.
        /// </summary>
        public Task<IList<ReceiptDetailEntity>> QueryReciptDetailAsync(string sku)
            => Execute(null, async db => (IList<ReceiptDetailEntity>)await Table(db).Where(m => m.Sku == sku).OrderBy(m => m.Id).ToListAsync());
    }
}
