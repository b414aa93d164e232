using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.Receipt.Models;

namespace SysaTro.Module.Wms.Domain.Receipt
{
    /// <summary>
    /// 入库单仓储
    /// </summary>
    public interface IReceiptRepository : IRepository<ReceiptEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<ReceiptEntity>> Query(ReceiptQueryModel model);

        /// <summary>
        /// 是否存在未结案的物流调度任务
        /// </summary>
        Task<bool> ExistsChild(long id);

        /// <summary>
        /// 组盘任务清单：每个待组盘的明细一行（分页，设置总数）
        /// </summary>
        Task<IList<ReceiptEntity>> PalletizeTaskList(ReceiptQueryModel model);

        /// <summary>
        /// 按入库单状态查询
        /// </summary>
        Task<IList<ReceiptEntity>> QueryByReceiptStatus(int status);
    }
}
