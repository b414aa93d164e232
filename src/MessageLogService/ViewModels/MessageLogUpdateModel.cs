using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.MessageLogService.ViewModels
{
    /// <summary>
    /// 修改报文日志视图模型
    /// </summary>
    public class MessageLogUpdateModel : MessageLogAddModel
    {
        /// <summary>
        ///  id
        /// </summary>
        [Required(ErrorMessage = "请选择要修改的报文日志")]
        public long Id { get; set; }
    }
}
