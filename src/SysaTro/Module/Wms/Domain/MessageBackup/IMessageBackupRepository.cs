using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.MessageBackup.Models;

namespace SysaTro.Module.Wms.Domain.MessageBackup
{
    /// <summary>
    /// 接口报文仓储
    /// </summary>
    public interface IMessageBackupRepository : IRepository<MessageBackupEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<MessageBackupEntity>> Query(MessageBackupQueryModel model);
    }
}
