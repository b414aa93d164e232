using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.TransmitLog.Models
{
    /// <summary>
    /// 事务日志查询模型
    /// </summary>
    public class TransmitLogQueryModel : QueryModel
    {
    }
}
