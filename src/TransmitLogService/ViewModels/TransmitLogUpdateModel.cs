/*
 * Edit model for transmit logs: the add model's fields plus the Id that Update uses to load the
 * stored record.
 */
using System.ComponentModel.DataAnnotations;

namespace SysaTro.Module.Wms.Application.TransmitLogService.ViewModels
{
    /// <summary>
    /// 业务事件日志编辑模型
    /// </summary>
    public class TransmitLogUpdateModel: TransmitLogAddModel
    {
            [Required(ErrorMessage = "请选择要修改的业务事件日志")]
            public long Id { get; set; }

    }
}
