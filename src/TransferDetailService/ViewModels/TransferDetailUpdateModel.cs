using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.TransferDetailService.ViewModels
{
    /// <summary>
    ///  调拨明细修改Model
    /// </summary>
    public class TransferDetailUpdateModel : TransferDetailAddModel
    {
        /// <summary>
        ///  主键标识
        /// </summary>
        [Required(ErrorMessage = "请选择要修改的调拨明细")]
        public long Id { get; set; }

    }
}
