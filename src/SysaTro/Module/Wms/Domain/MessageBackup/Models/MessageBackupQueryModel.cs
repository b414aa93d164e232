using SysaTro.Lib.Data.Query;

namespace SysaTro.Module.Wms.Domain.MessageBackup.Models
{
    /// <summary>
    /// 接口报文查询模型
    /// </summary>
    public class MessageBackupQueryModel : QueryModel
    {
    }
}
