using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Domain.ReceiptDetail;
using SysaTro.Module.Wms.Domain.ReceiptDetail.Models;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.ReceiptDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.Udone;

namespace SysaTro.Module.Wms.Application.ReceiptDetailService
{
    /// <summary>
    /// 入库单详细表 
    /// </summary>
    public interface IReceiptDetailService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(ReceiptDetailQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(ReceiptDetailAddModel model);

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Delete(long id);

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Edit(long id);
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Update(ReceiptDetailUpdateModel model);
        /// <summary>
        /// 根据SKU查询入库单
        /// </summary>
        /// <param name="sku"></param>
        /// <returns></returns>
        Task<IResultModel> QueryReciptDetailAsync(string sku);
        /// <summary>
        /// 冷藏货品需要的SKU信息
        /// </summary>
        /// <param name="sku"></param>
        /// <returns></returns>
        Task<IResultModel> QueryDGAsync(string sku);
        /// <summary>
        /// 按明细单号查询
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        Task<IResultModel> QueryByReceiptKey(string key);
    }
}
