/*
 * Carries the fields a client sends to add one receipt detail line, which MapperConfig turns into
 * receipt detail, palletize and palletize detail entities. Most strings default to empty and
 * nullable numbers to null. The add map skips both, so fields left unset keep whatever the entity
 * already holds.
 */
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain.EnumCommon;
using System;

namespace SysaTro.Module.Wms.Application.ReceiptDetailService.ViewModels
{
    public class ReceiptDetailAddModel
    {
        /// <summary>
        /// Null when not sent, which the add map treats as absent rather than zero.
        /// </summary>
        public long? ParentId { get; set; }

        public string ReceiptKey { get; set; }

        public short? ReceiptLine { get; set; }

        public string ExternLine { get; set; } = string.Empty;

        public string Po { get; set; } = string.Empty;

        public string PoLine { get; set; } = string.Empty;

        public string Mo { get; set; } = string.Empty;

        public string MoLine { get; set; } = string.Empty;

        public string StorerKey { get; set; } = string.Empty;

        public string Lpn { get; set; } = string.Empty;

        /// <summary>
        /// Has no initializer, so it stays null and is skipped unless a value is sent.
        /// </summary>
        public string Ctn { get; set; }

        public string Sku { get; set; } = string.Empty;

        public string SkuName { get; set; } = string.Empty;

        public string AltSku { get; set; } = string.Empty;

        public string Barcode { get; set; }

        public string Sn { get; set; }

        /// <summary>
        /// Also becomes Qty on the palletize detail built from this model.
        /// </summary>
        public decimal? QtyExpected { get; set; }

        public decimal? QtyAdjusted { get; set; }

        public decimal? QtyReceived { get; set; }

        public ReceiptDetailStatus ReceiptDetailStatus { get; set; } = ReceiptDetailStatus.New;

        public DateTime? ReceivedDate { get; set; } = DateTimeHelper.DefaultTime;

        public string Uom { get; set; } = string.Empty;

        public string PackKey { get; set; } = string.Empty;

        public long? ToLoc { get; set; }

        public ContainerType ContainerType { get; set; } = ContainerType.SmallBox;

        public string ToLot { get; set; } = string.Empty;

        public string RefLot { get; set; }

        public string Udf01 { get; set; } = string.Empty;

        public string Udf02 { get; set; } = string.Empty;

        public string Udf03 { get; set; } = string.Empty;

        public string Remarks { get; set; } = string.Empty;

        public decimal? Grossweight { get; set; }

        public decimal? Netweight { get; set; }

        public decimal? UnitPrice { get; set; }

        public decimal? TaxRate { get; set; }

        /// <summary>
        /// Defaults to 0, whose text is "0" rather than empty, so the add map copies it.
        /// </summary>
        public long? MessageDetailId { get; set; } = 0;

        public Enabled Enabled { get; set; } = Enabled.Yes;

        /// <summary>
        /// DateTime.Now is read when the object is constructed, so each instance carries its own
        /// creation time. The add map copies it because it is non-null.
        /// </summary>
        public DateTime? Lottable01 { get; set; } = DateTime.Now;

        public DateTime? Lottable02 { get; set; } = DateTimeHelper.DefaultTime;

        public string Lottable03 { get; set; } = string.Empty;

        public string Lottable04 { get; set; } = string.Empty;

        public string Lottable05 { get; set; } = string.Empty;

        public string Lottable06 { get; set; } = string.Empty;

        public string Lottable07 { get; set; } = string.Empty;

        public string Lottable08 { get; set; } = string.Empty;

        public string Lottable09 { get; set; } = string.Empty;

        public string Lottable10 { get; set; } = string.Empty;
    }
}
