using System.ComponentModel.DataAnnotations;
using SysaTro.Module.Wms.Domain.EnumCommon;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels
{
    /// <summary>
    /// 物流调度任务修改模型
    /// </summary>
    public class LogisticsTaskUpdateModel : LogisticsTaskAddModel
    {
        /// <summary>
        /// 物流调度任务ID，必填，用于确定要修改的物流调度任务
        /// </summary>
        [Required(ErrorMessage = "请选择要修改的物流调度任务")]
        public long Id { get; set; }
    }
}
