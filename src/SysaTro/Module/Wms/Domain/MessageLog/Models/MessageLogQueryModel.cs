using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.MessageLog.Models
{
    /// <summary>
    /// 报文日志查询模型
    /// </summary>
    public class MessageLogQueryModel : QueryModel
    {
    }
}
