using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.TransferDetail.Models;

namespace SysaTro.Module.Wms.Domain.TransferDetail
{
    /// <summary>
    /// 调拨单明细仓储
    /// </summary>
    public interface ITransferDetailRepository : IRepository<TransferDetailEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<TransferDetailEntity>> Query(TransferDetailQueryModel model);
    }
}
