/*
 * Holds the same inventory detail row as InventoryDetailsDto, with identical keys, quantities,
 * flags, lot attributes and computed members, and adds Sn, ParentKey, Level, Barcode and
 * BarcodeQty for rows tied to a barcode. The two classes share no base type, so a field added to
 * one must be added to the other by hand to keep them alike. The computed members read the current
 * property values on each access and are never stored.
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
    public class InventoryDetailsSnDto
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
        /// Has no initializer, unlike the neighbouring string keys, so it is null until set.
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
        public decimal AvailableQty { get; set; }
        public HoldFlag? HoldFlag { get; set; }
        public string HoldFlagDesc => HoldFlag.ToDescription();
        public QcFlag? QcFlag { get; set; }
        public string QcFlagDesc => QcFlag.ToDescription();
        /// <summary>
        /// Follows the same rule as InventoryDetailsDto.InventoryDays. It returns 0 for a MinValue
        /// or DateTimeHelper.DefaultTime Lottable01; otherwise it returns the whole-day gap from
        /// Lottable01.ToDate() to DateTime.Now.ToDate() plus one, so a gap of 9 days reads as 10.
        /// </summary>
        public int InventoryDays => !Lottable01.Equals(DateTime.MinValue) && !Lottable01.Equals(DateTimeHelper.DefaultTime )  ? DateTime.Now.ToDate().Subtract(Lottable01.ToDate()).Days + 1 : 0;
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
        public string Sn { get; set; } = string.Empty;
        public string ParentKey { get; set; } = string.Empty;
        /// <summary>
        /// ParentKey and Level are only stored; no code here links rows through them, and Level
        /// starts at 0.
        /// </summary>
        public int Level { get; set; } = 0;
        /// <summary>
        /// Kept apart from Qty; nothing in this class relates the two.
        /// </summary>
        public decimal BarcodeQty { get; set; } = 0;
        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; } = string.Empty;
    }
}
