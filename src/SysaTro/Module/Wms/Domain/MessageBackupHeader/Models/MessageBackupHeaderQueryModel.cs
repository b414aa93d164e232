using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.MessageBackupHeader.Models
{
    /// <summary>
    /// 接口报文头查询模型
    /// </summary>
    public class MessageBackupHeaderQueryModel : QueryModel
    {
    }
}
