namespace SysaTro.Module.Wms.Domain.ReceiptDetail.Models
{
    /// <summary>
    /// 物料待组盘的入库单明细
    /// </summary>
    public class PalletCombinationModel
    {
        /// <summary>
        /// 入库单ID
        /// </summary>
        public long ReceiptId { get; set; }

        /// <summary>
        /// ASN单号
        /// </summary>
        public string ReceiptKey { get; set; }

        /// <summary>
        /// 外部单号
        /// </summary>
        public string ExternReceiptKey { get; set; }

        /// <summary>
        /// 明细ID
        /// </summary>
        public long DetailId { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public short ReceiptLine { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerKey { get; set; }

        /// <summary>
        /// 物料编号
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string SkuName { get; set; }

        /// <summary>
        /// 容器号
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 箱号
        /// </summary>
        public string Ctn { get; set; }

        /// <summary>
        /// 预期数量
        /// </summary>
        public decimal QtyExpected { get; set; }

        /// <summary>
        /// 收货数量
        /// </summary>
        public decimal QtyReceived { get; set; }
    }
}
