using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.PalletizeService.ViewModels
{
    /// <summary>
    /// Reduced palletize input that holds only the receipt key, pallet code and carton number.
    /// </summary>
    public class PalletizeNewAddModel
    {
        /// <summary>
        /// 外部单号
        /// </summary>
        public string ReceiptKey { get; set; }
        /// <summary>
        /// 托盘编码
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 箱号
        /// </summary>
        public string Ctn { get; set; }
    }
}
