/*
 * Extends the header add model with the required record Id that Update uses to load the stored
 * row.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.MessageBackupHeaderService.ViewModels
{
    public class MessageBackupHeaderUpdateModel: MessageBackupHeaderAddModel
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        [Required(ErrorMessage = "请选择要修改的接口报文单头")]
        public long Id { get; set; }
    }
}
