namespace SysaTro.Module.Wms.Application.TransferService.ViewModels
{
    /// <summary>
    /// 调入托盘化模型
    /// </summary>
    public class TransferInPalletizeModel
    {
        /// <summary>
        /// 源批次号
        /// </summary>
        public string ReceiptLot { get; set; } = string.Empty;
    }
}
