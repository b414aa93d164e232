using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.ReceiptDetail.Models;

namespace SysaTro.Module.Wms.Domain.ReceiptDetail
{
    /// <summary>
    /// 入库单明细仓储
    /// </summary>
    public interface IReceiptDetailRepository : IRepository<ReceiptDetailEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<ReceiptDetailEntity>> Query(ReceiptDetailQueryModel model);

        /// <summary>
        /// 查询物料待组盘的入库单明细
        /// </summary>
        Task<IList<PalletCombinationModel>> QueryDGAsync(string sku);

        /// <summary>
        /// 按物料查询入库单明细
        /// </summary>
        Task<IList<ReceiptDetailEntity>> QueryReciptDetailAsync(string sku);
    }
}
