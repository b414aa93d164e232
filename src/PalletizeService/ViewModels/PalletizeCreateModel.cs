using System.Collections.Generic;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.PalletizeDetail;
using SysaTro.Module.Wms.Domain.PickDetail;
using SysaTro.Module.Wms.Application.PalletizeDetailService.ViewModels;

namespace SysaTro.Module.Wms.Application.PalletizeService.ViewModels
{
    /// <summary>
    /// 组盘单创建模型
    /// </summary>
    public class PalletizeCreateModel
    {
        /// <summary>
        /// 组盘单头
        /// </summary>
        public PalletizeAddModel PalletizeHeader { get; set; } = new PalletizeAddModel();
        /// <summary>
        /// 组盘明细
        /// </summary>
        public List<PalletizeDetailAddModel> Details { get; set; } = new List<PalletizeDetailAddModel>();
    }
}
