/*
 * Carries a receipt detail between the entity and callers in both directions. Quantities, weights,
 * price, ToLoc, ParentId and MessageDetailId are non-nullable here, so a missing value reads as 0.
 * The DTO-to-entity map has no skip condition, so those zeros and empty strings are written back
 * onto the entity.
 */
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain.EnumCommon;
using System;

namespace SysaTro.Module.Wms.Application.ReceiptDetailService.ViewModels
{
    /// <summary>
    /// 入库单明细实体 - 对应于数据库ReceiptDetail表
    /// </summary>
    public class ReceiptDetailDto
    {
        /// <summary>
        /// Nullable, unlike ParentId and ReceiptLine, so a DTO without an Id can be told apart from
        /// one whose Id is 0.
        /// </summary>
        public long? Id { get; set; }

        public long ParentId { get; set; }

        public string ReceiptKey { get; set; } = string.Empty;

        public short ReceiptLine { get; set; }

        public string ExternLine { get; set; }

        public string Po { get; set; } = string.Empty;
        public string PoLine { get; set; } = string.Empty;

        public string Mo { get; set; } = string.Empty;

        public string MoLine { get; set; } = string.Empty;

        public string StorerKey { get; set; }

        public string Sku { get; set; }

        public string SkuName { get; set; }

        public string AltSku { get; set; }

        public string Barcode { get; set; }

        public string Sn { get; set; }

        public string Lpn { get; set; } = string.Empty;

        public string Ctn { get; set; } = string.Empty;

        /// <summary>
        /// Non-nullable, so mapping a DTO back sets these quantities on the entity even when the
        /// caller left them at 0.
        /// </summary>
        public decimal QtyExpected { get; set; }

        public decimal QtyAdjusted { get; set; }

        public decimal QtyReceived { get; set; }

        public ReceiptDetailStatus ReceiptDetailStatus { get; set; } = ReceiptDetailStatus.New;

        public DateTime? ReceivedDate { get; set; } = DateTimeHelper.DefaultTime;

        public string Uom { get; set; } = string.Empty;
        public string PackKey { get; set; }

        public long ToLoc { get; set; }

        public ContainerType ContainerType { get; set; } = ContainerType.SmallBox;

        public string ToLot { get; set; }

        public string RefLot { get; set; }

        public string Udf01 { get; set; } = string.Empty;

        public string Udf02 { get; set; } = string.Empty;

        public string Udf03 { get; set; } = string.Empty;

        public string Remarks { get; set; }

        public decimal Grossweight { get; set; }

        public decimal Netweight { get; set; }

        public decimal UnitPrice { get; set; }

        public decimal TaxRate { get; set; }

        public long MessageDetailId { get; set; }

        /// <summary>
        /// Qty, ReceiptDetailStatusDesc and EnabledDesc are filled from the entity only if
        /// AutoMapper finds source members with matching names. Otherwise they keep their defaults:
        /// null for the strings and 0 for Qty.
        /// </summary>
        public decimal Qty { get; set; }

        public string ReceiptDetailStatusDesc { get; set; }

        public Enabled Enabled { get; set; } = Enabled.Yes;

        public string EnabledDesc { get; set; }

        /// <summary>
        /// Set to DateTime.Now at construction and replaced by the entity's value when mapped from
        /// an entity.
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
