/*
 * Extends the backup add model with the required Id that Update uses to find the stored record.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.MessageBackupService.ViewModels
{
    public class MessageBackupUpdateModel: MessageBackupAddModel
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        [Required(ErrorMessage = "请选择要修改的接口报文")]
        public long Id { get; set; }
    }
}
