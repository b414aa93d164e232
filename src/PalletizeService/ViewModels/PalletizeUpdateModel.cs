using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Domain.PalletizeDetail;

namespace SysaTro.Module.Wms.Application.PalletizeService.ViewModels
{
    /// <summary>
    /// 组盘单修改模型
    /// </summary>
    public class PalletizeUpdateModel : PalletizeAddModel
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        [Required(ErrorMessage = "请选择要修改的组盘单头")]
        public long Id { get; set; }
    }
}
