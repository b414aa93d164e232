using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.PalletizeDetail;
using SysaTro.Module.Wms.Domain.PickDetail;

namespace SysaTro.Module.Wms.Application.PalletizeService.ViewModels
{
    /// <summary>
    /// 批量组盘单创建模型
    /// </summary>
    public class BatchPalletizeCreateModel
    {
        /// <summary>
        /// 组盘单头
        /// </summary>
        public BatchPalletizeAddModel BatchPalletizeHeader { get; set; } = new BatchPalletizeAddModel();
    }
}
