namespace SysaTro.Module.Wms.Application.TransferService.ViewModels
{
    /// <summary>
    /// Request for palletizing incoming transferred goods; only ReceiptLot is read by
    /// TransferInPalletize.
    /// </summary>
    public class TransferInPalletizeModel
    {
        /// <summary>
        /// ReceiptLot 入库批次
        /// </summary>
        public string? ReceiptLot { get; set; }

        /// <summary>
        /// LocOfLoading 起始站位
        /// </summary>
        public string? LocOfLoading { get; set; }
    }
}
