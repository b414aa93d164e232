/*
 * Adds the required id of the transfer being edited to all the add-model fields.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.TransferService.ViewModels
{
    /// <summary>
    /// 调拨编辑模型
    /// </summary>
    public class TransferUpdateModel: TransferAddModel
    {
        [Required(ErrorMessage = "请选择要修改的调拨")]
        public long Id { get; set; }
    }
}
