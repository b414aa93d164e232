/*
 * Holds one inventory detail row for a report: storer, SKU, lot, area, location, Lpn and Ctn keys,
 * a set of quantity figures, hold and QC flags, and the Lottable01 to Lottable10 attributes. All
 * members are plain settable properties except three read-only ones that are recomputed on every
 * read: description texts for the two flags and an age in days taken from Lottable01.
 */
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Lib.Utils.Core.Extensions;
using System;
using SysaTro.Lib.Utils.Core.Helpers;
namespace SysaTro.Module.Wms.Application.ReportService.ViewModels
{
    /// <summary>
    /// 库存明细 
    /// </summary>
    public class InventoryDetailsDto
    {
        public string StorerKey { get; set; } = string.Empty;
        public string Sku { get; set; } = string.Empty;
        public string SkuName { get; set; } = string.Empty;
        public string SkuSpec { get; set; } = string.Empty;
        public string Uom { get; set; } = string.Empty;
        public string Lot { get; set; } = string.Empty;
        public int? AreaId { get; set; }
        public string? AreaCode { get; set; }
        public string? AreaName { get; set; }
        public int LocId { get; set; }
        /// <summary>
        /// Unlike the other string keys it has no initializer, so it stays null until assigned.
        /// </summary>
        public string LocationCode { get; set; }
        public string Lpn { get; set; } = string.Empty;
        public string Ctn { get; set; } = string.Empty;
        public decimal QtyPalletizeInProcess { get; set; }
        public decimal Qty { get; set; }
        public decimal QtyExpected { get; set; }
        public decimal QtyAllocated { get; set; }
        public decimal QtyPicked { get; set; }
        public decimal QtyTransfer { get; set; }
        public decimal PendingMoveIn { get; set; }
        public decimal ArchiveQty { get; set; }
        /// <summary>
        /// Stored as supplied; nothing in this class derives it from Qty, QtyAllocated or the other
        /// quantities.
        /// </summary>
        public decimal AvailableQty { get; set; }
        public HoldFlag? HoldFlag { get; set; }
        public string HoldFlagDesc => HoldFlag.ToDescription();
        public QcFlag? QcFlag { get; set; }
        public string QcFlagDesc => QcFlag.ToDescription();
        /// <summary>
        /// Returns 0 when Lottable01 equals DateTime.MinValue (its value when never set) or
        /// DateTimeHelper.DefaultTime. Otherwise it takes the whole days from Lottable01.ToDate()
        /// to DateTime.Now.ToDate() and adds one, so equal dates give 1 and a Lottable01 two days
        /// ahead gives -1.
        /// </summary>
        public int InventoryDays => !Lottable01.Equals(DateTime.MinValue) && !Lottable01.Equals( DateTimeHelper.DefaultTime )  ? DateTime.Now.ToDate().Subtract(Lottable01.ToDate()).Days + 1 : 0;
        public string Lottable03 { get; set; } = string.Empty;
        public string Lottable04 { get; set; } = string.Empty;
        public string Lottable05 { get; set; } = string.Empty;
        public string Lottable06 { get; set; } = string.Empty;
        public string Lottable07 { get; set; } = string.Empty;
        public string Lottable08 { get; set; } = string.Empty;
        public string Lottable09 { get; set; } = string.Empty;
        public string Lottable10 { get; set; } = string.Empty;
        public DateTime Lottable01 { get; set; }
        public DateTime Lottable02 { get; set; }
    }
}
