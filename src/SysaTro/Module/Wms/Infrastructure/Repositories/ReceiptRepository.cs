/*
 * Reads receipt headers and shapes them for palletizing. PalletizeTaskList joins each header to
 * its open detail lines and an optional area. ToTaskRow then copies the line's fields onto the
 * header entity, so one ReceiptEntity comes back per open line, not per receipt.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.Receipt.Models;
using SysaTro.Module.Wms.Domain.ReceiptDetail;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class ReceiptRepository : RepositoryAbstract<ReceiptEntity>, IReceiptRepository
    {
        /// <summary>
        /// Format ToTaskRow uses to turn Lottable01 and Lottable02 into text: year-month-day, then
        /// 24-hour time to the second.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public ReceiptRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<ReceiptEntity>> Query(ReceiptQueryModel model)
            => QueryPaged(model, q => q.OrderBy(m => m.Id));

        /// <summary>
        /// True when an unfinished logistics task has this receipt as its source order.
        /// </summary>
        public Task<bool> ExistsChild(long id)
            => Execute(null, async db =>
            {
                // Logistics tasks point at a receipt by its ReceiptKey text, not its Id, so the
                // key is read first.
                var receiptKey = await Table(db).Where(m => m.Id == id).Select(m => m.ReceiptKey).FirstOrDefaultAsync();
                // An unknown id, or a key that is null or empty, returns false without querying
                // tasks.
                if (string.IsNullOrEmpty(receiptKey)) return false;
                // Counting a task as unfinished rests on the enum's numeric order: any status
                // below TaskFinished qualifies.
                return await db.GetTable<LogisticsTaskEntity>().AnyAsync(m => !m.Deleted && m.SourceOrder == receiptKey
                    && m.LogisticsStatus < LogisticsStatus.TaskFinished);
            });

        /// <summary>
        /// One row per receipt line with a quantity left to palletize: the receipt header, the
        /// area name, and the line's SKU, carton, lot attributes and prices; Qty is the expected
        /// quantity less the received one.
        /// </summary>
        public async Task<IList<ReceiptEntity>> PalletizeTaskList(ReceiptQueryModel model)
        {
            // The area join is a left join, so a receipt whose AreaId matches no live area still
            // appears, with AreaName null.
            var rows = await QueryPaged(model, db =>
                from r in Table(db)
                join d in db.GetTable<ReceiptDetailEntity>() on r.Id equals d.ParentId
                from a in db.GetTable<AreaEntity>().Where(a => a.Id == r.AreaId && !a.Deleted).DefaultIfEmpty()
                where !d.Deleted && d.QtyExpected - d.QtyReceived > 0
                orderby r.Id, d.ReceiptLine, d.Id
                select new { Receipt = r, Detail = d, AreaName = a.AreaName });
            // ToTaskRow runs in memory on the rows already read, so a receipt with three open
            // lines yields three rows.
            return rows.Select(m => ToTaskRow(m.Receipt, m.Detail, m.AreaName)).ToList();
        }

        public Task<IList<ReceiptEntity>> QueryByReceiptStatus(int status)
            => Execute(null, async db =>
            {
                var receiptStatus = (ReceiptStatus)status;
                return (IList<ReceiptEntity>)await Table(db).Where(m => m.ReceiptStatus == receiptStatus).OrderBy(m => m.Id).ToListAsync();
            });

        private static ReceiptEntity ToTaskRow(ReceiptEntity r, ReceiptDetailEntity d, string areaName)
        {
            r.AreaName = areaName;
            r.DetailId = d.Id;
            r.DetaliStorerKey = d.StorerKey;
            r.Sku = d.Sku;
            r.SkuName = d.SkuName;
            // PO, PO line, MO and MO line come from the line, falling back to the header's value
            // when the line's is null or empty.
            r.Po = string.IsNullOrEmpty(d.Po) ? r.Po : d.Po;
            r.PoLine = string.IsNullOrEmpty(d.PoLine) ? r.PoLine : d.PoLine;
            r.Mo = string.IsNullOrEmpty(d.Mo) ? r.Mo : d.Mo;
            r.MoLine = string.IsNullOrEmpty(d.MoLine) ? r.MoLine : d.MoLine;
            r.Ctn = d.Ctn;
            // Remaining quantity: expected 12 less received 5 gives 7. The query kept only lines
            // where this is above zero.
            r.Qty = d.QtyExpected - d.QtyReceived;
            r.PackKey = d.PackKey;
            r.ContainerType = d.ContainerType;
            r.Lottable01 = d.Lottable01.ToString(DateFormat);
            r.Lottable02 = d.Lottable02.ToString(DateFormat);
            r.Lottable03 = d.Lottable03;
            r.Lottable04 = d.Lottable04;
            r.Lottable05 = d.Lottable05;
            r.Lottable06 = d.Lottable06;
            r.Lottable07 = d.Lottable07;
            r.Lottable08 = d.Lottable08;
            r.Lottable09 = d.Lottable09;
            r.Lottable10 = d.Lottable10;
            r.Grossweight = d.Grossweight;
            r.Netweight = d.Netweight;
            r.UnitPrice = d.UnitPrice;
            r.TaxRate = d.TaxRate;
            return r;
        }
    }
}
