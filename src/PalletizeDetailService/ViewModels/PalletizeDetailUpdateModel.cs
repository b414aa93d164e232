using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.PalletizeDetailService.ViewModels
{
    /// <summary>
    /// 修改组盘明细视图模型
    /// </summary>
    public class PalletizeDetailUpdateModel : PalletizeDetailAddModel
    {
        /// <summary>
        ///  id
        /// </summary>
        [Required(ErrorMessage = "请选择要修改的组盘明细")]
        public long Id { get; set; }
    }
}
