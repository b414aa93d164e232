using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Domain.SpecialStorage;
using SysaTro.Module.Wms.Domain.SpecialStorage.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.SpecialStorageService.ViewModels;
using SysaTro.Module.Wms.Domain.Udone;

namespace SysaTro.Module.Wms.Application.SpecialStorageService
{
    /// <summary>
    /// 特殊储位表
    /// </summary>
    public interface ISpecialStorageService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(SpecialStorageQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(SpecialStorageAddModel model);

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Delete(int id);

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Edit(int id);
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Update(SpecialStorageUpdateModel model);

        /// <summary>
        /// 根据特殊储存分类导出商品
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> ImportFromSku(SpecialStorageImportModel model);
        /// <summary>
        /// 获取特殊储仓集合
        /// </summary>
        /// <returns></returns>
        Task<IResultModel> SelectSpecialList();

        /// <summary>
        /// 根据id获取特殊储位储位树
        /// </summary>
        /// <param name="id"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        Task<IResultModel> GetLocTree(long id,int level);

        /// <summary>
        /// 查询分类绑定的储位
        /// </summary>
        /// <param name="whseid"></param>
        /// <param name="areaid"></param>
        /// <param name="special"></param>
        /// <returns></returns>
        Task<IResultModel> QueryBindLocations(int whseid, int areaid, string special);

        /// <summary>
        /// 特殊储位绑定
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> BindSpecialLocations(LocationTreeBindtModel model);

        /// <summary>
        /// 获取储位详情
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        Task<IResultModel> GetLocations(List<int> ids);
    }
}
