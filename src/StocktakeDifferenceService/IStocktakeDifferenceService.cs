using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Domain.StocktakeDifference;
using SysaTro.Module.Wms.Domain.StocktakeDifference.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.StocktakeDifferenceService.ViewModels;
using SysaTro.Module.Wms.Domain.Udone;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.Location;

namespace SysaTro.Module.Wms.Application.StocktakeDifferenceService
{
    /// <summary>
    /// 盘点差异单
    /// </summary>
    public interface IStocktakeDifferenceService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(StocktakeDifferenceQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(StocktakeDifferenceAddModel model);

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
        Task<IResultModel> Update(StocktakeDifferenceUpdateModel model);

        /// <summary>
        /// 获取盘点调整的入库口或者出库口
        /// </summary>
        /// <returns></returns>
        Task<IResultModel> InOrOutPortsGet(LocationQueryModel queryModel);

        /// <summary>
        /// 批量添加盘点调整
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        Task<IResultModel> StockTakeDifferentAdd(List<StocktakeDifferenceAddModel> models);

        /// <summary>
        /// 列表批量调整
        /// </summary>
        /// <param name="modelList"></param>
        /// <returns></returns>
        Task<IResultModel> StockTakeBathAdjust(List<StocktakeDifferenceUpdateModel> modelList);

    }
}
