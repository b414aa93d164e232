using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.LogisticsTaskService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Infrastructure;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// 物流调度任务服务接口的实现类。
    /// </summary>
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
    }
}
