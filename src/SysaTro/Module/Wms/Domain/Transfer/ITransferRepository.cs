using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Transfer.Models;

namespace SysaTro.Module.Wms.Domain.Transfer
{
    /// <summary>
    /// 调拨单仓储
    /// </summary>
    public interface ITransferRepository : IRepository<TransferEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<TransferEntity>> Query(TransferQueryModel model);
    }
}
