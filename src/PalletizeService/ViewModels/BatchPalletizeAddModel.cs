using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Domain.EnumCommon;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Application.PalletizeDetailService.ViewModels;

namespace SysaTro.Module.Wms.Application.PalletizeService.ViewModels
{
    /// <summary>
    /// 批量组盘新增模型
    /// </summary>
    public class BatchPalletizeAddModel
    {
        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchLot { get; set; }

        /// <summary>
        /// 批量组盘清单
        /// </summary>
        public List<PalletizeCreateModel> BatchPalletizeLists { get; set; } = new List<PalletizeCreateModel>();
    }
}
