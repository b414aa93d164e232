/*
 * Read-only view of a receipt detail, filled from the entity, with no map converting it back.
 * Every date and number is non-nullable. It has no Barcode, Sn, Ctn, RefLot or Udf members, so
 * those entity values are not carried into this view.
 */
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain.EnumCommon;
using System;

namespace SysaTro.Module.Wms.Application.ReceiptDetailService.ViewModels
{
    /// <summary>
    /// 入库单明细实体 - 对应于数据库ReceiptDetail表
    /// </summary>
    public class ReceiptDetailModel
    {
        /// <summary>
        /// 主键—自动增长ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 父级Id
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 入库单号
        /// </summary>
        public string ReceiptKey { get; set; } = string.Empty;

        /// <summary>
        /// 入库单行号
        /// </summary>
        public short ReceiptLine { get; set; }

        /// <summary>
        /// 源单行号
        /// </summary>
        public string ExternLine { get; set; }

        /// <summary>
        /// 采购单号
        /// </summary>
        public string Po { get; set; } = string.Empty;

        public string PoLine { get; set; } = string.Empty;

        public string Mo { get; set; } = string.Empty;

        public string MoLine { get; set; } = string.Empty;

        public string StorerKey { get; set; }

        public string Sku { get; set; }

        public string SkuName { get; set; }

        public string AltSku { get; set; }

        /// <summary>
        /// Non-nullable decimals, so they read 0 when the entity has no value.
        /// </summary>
        public decimal QtyExpected { get; set; }

        public decimal QtyAdjusted { get; set; }

        public decimal QtyReceived { get; set; }

        public ReceiptDetailStatus ReceiptDetailStatus { get; set; } = ReceiptDetailStatus.New;

        /// <summary>
        /// Defaults to the construction time, and mapping from the entity replaces it with the
        /// entity's value.
        /// </summary>
        public DateTime ReceivedDate { get; set; } = DateTime.Now;

        public string Uom { get; set; }

        public string PackKey { get; set; }

        /// <summary>
        /// Has no initializer, so an unmapped instance holds the enum's zero value, unlike the
        /// SmallBox default in the add model and the DTO.
        /// </summary>
        public ContainerType ContainerType { get; set; }

        public string Lpn { get; set; }

        public long ToLoc { get; set; }

        public string ToLot { get; set; }

        public string Remarks { get; set; }

        public decimal Grossweight { get; set; }

        public decimal Netweight { get; set; }

        public decimal UnitPrice { get; set; }

        public decimal TaxRate { get; set; }

        public long MessageDetailId { get; set; }

        public Enabled Enabled { get; set; } = Enabled.Yes;

        public DateTime Lottable01 { get; set; } = DateTime.Now;

        /// <summary>
        /// Lottable02 defaults to the current time here, where the add model and the DTO use
        /// DateTimeHelper.DefaultTime.
        /// </summary>
        public DateTime Lottable02 { get; set; } = DateTime.Now;

        /// <summary>
        /// Lottable03 to Lottable10 default to empty strings, so none of them is null before
        /// mapping.
        /// </summary>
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
