using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.BarcodeInfo.Models;

namespace SysaTro.Module.Wms.Domain.BarcodeInfo
{
    /// <summary>
    /// 条码信息仓储
    /// </summary>
    public interface IBarcodeInfoRepository : IRepository<BarcodeInfoEntity>
    {
        /// <summary>
        /// 查询（分页，设置总数）
        /// </summary>
        Task<IList<BarcodeInfoEntity>> Query(BarcodeInfoQueryModel model);
    }
}
