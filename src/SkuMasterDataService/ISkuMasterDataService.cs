using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Lib.Utils.Core.Result;
using SysaTro.Module.Wms.Application.SkuMasterDataService.ViewModels;
using SysaTro.Module.Wms.Domain.SkuMasterData.Models;
using SysaTro.Module.Wms.Domain.Udone;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.SkuMasterDataService
{
    /// <summary>
    /// 商品资料表 
    /// </summary>
    public interface ISkuMasterDataService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(SkuMasterDataQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(SkuMasterDataAddModel model);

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
        Task<IResultModel> Update(SkuMasterDataUpdateModel model);
        /// <summary>
        /// 根据SKU查询
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        Task<IResultModel> Get(string code);
        /// <summary>
        /// SKU导入功能
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> ExcelImport(ImportModel model);

        /// <summary>
        /// 获取特殊储位分类
        /// </summary>
        /// <returns></returns>
        Task<IResultModel> SelectSpecialList();

        /// <summary>
        /// 入库单SKU上下限数据的查询
        /// </summary>
        /// <param name="skuMasterDataUpdateReport"></param>
        /// <returns></returns>
        Task<IResultModel> SelectInReport(SkuMasterDataUpdateReport skuMasterDataUpdateReport);

        /// <summary>
        /// 出库单上下限数据的查询
        /// </summary>
        /// <param name="skuMasterDataUpdateReport"></param>
        /// <returns></returns>
        Task<IResultModel> SelectOutReport(SkuMasterDataUpdateReport skuMasterDataUpdateReport);
        /// <summary>
        /// 临期库存查询
        /// </summary>
        /// <param name="skuMasterDataUpdateReport"></param>
        /// <returns></returns>
        Task<IResultModel> SelectEffDateReport(SkuMasterDataUpdateDateReport skuMasterDataUpdateReport);
         /// <summary>
         /// 商品导出
         /// </summary>
         /// <param name="model"></param>
         /// <returns></returns>
        Task<IResultModel<ExcelExportResultModel>> Export(SkuMasterDataQueryModel model);
    }
}
