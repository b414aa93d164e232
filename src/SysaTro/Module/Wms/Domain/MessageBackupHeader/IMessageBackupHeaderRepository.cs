using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.MessageBackupHeader.Models;

namespace SysaTro.Module.Wms.Domain.MessageBackupHeader
{
    /// <summary>
    /// 接口报文头仓储
    /// </summary>
    public interface IMessageBackupHeaderRepository : IRepository<MessageBackupHeaderEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<MessageBackupHeaderEntity>> Query(MessageBackupHeaderQueryModel model);
    }
}
