using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.PalletizeDetail;
using System.Collections.Generic;

namespace SysaTro.Module.Wms.Application.PalletizeService.ViewModels
{
    /// <summary>
    /// 组盘单创建模型
    /// </summary>
    public class PalletizeNewCreateModel
    {
        /// <summary>
        /// 组盘单头
        /// </summary>
        public List<PalletizeUpdateModel> PalletizeHeader { get; set; } = new List<PalletizeUpdateModel>();
    }
}
