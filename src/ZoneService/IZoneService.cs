using System.Threading.Tasks;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Module.Cms.Application.AccountDataPermissionService.ViewModels;
using SysaTro.Module.Cms.Domain.AccountDataPermission.Models;
using SysaTro.Module.Wms.Domain.Zone.Models;
using SysaTro.Module.Wms.Application.ZoneService.ViewModels;
using SysaTro.Module.Cms.Domain.Account.Models;

namespace SysaTro.Module.Wms.Application.ZoneService
{
    /// <summary>
    /// 库区信息 - 服务定义
    /// </summary>
    public interface IZoneService
    {
        /// <summary>
        /// 查询库区信息
        /// </summary>
        /// <param name="model">查询条件模型</param>
        /// <returns>库区信息结果模型</returns>
        Task<IResultModel> Query(ZoneQueryModel model);

        /// <summary>
        /// 添加库区信息
        /// </summary>
        /// <param name="model">添加模型</param>
        /// <returns>库区信息结果模型</returns>
        Task<IResultModel> Add(ZoneAddModel model);

        /// <summary>
        /// 删除库区信息
        /// </summary>
        /// <param name="id">库区信息唯一标识</param>
        /// <returns>库区信息结果模型</returns>
        Task<IResultModel> Delete(int id);

        /// <summary>
        /// 编辑库区信息
        /// </summary>
        /// <param name="id">库区信息唯一标识</param>
        /// <returns>库区信息编辑模型</returns>
        Task<IResultModel> Edit(int id);

        /// <summary>
        /// 更新库区信息
        /// </summary>
        /// <param name="model">更新模型</param>
        /// <returns>库区信息结果模型</returns>
        Task<IResultModel> Update(ZoneUpdateModel model);

        /// <summary>
        /// 获取库区信息
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>库区信息结果模型</returns>
        Task<IResultModel> Get(int id);

        /// <summary>
        /// 根据导入数据初始化库区信息
        /// </summary>
        /// <param name="model">更新模型</param>
        /// <returns>库区信息结果模型</returns>
        Task<IResultModel> ZoneInit(ZoneInitModel model);

        /// <summary>
        /// 查询库区列表
        /// </summary>
        /// <param name="model">查询条件模型</param>
        /// <returns>库区信息结果模型</returns>
        Task<IResultModel> GetZoneList(ZoneQueryModel model);

        /// <summary>
        /// 查询分配数据权限账号
        /// </summary>
        Task<IResultModel> QueryBindDataPermissions(AccountDataPermissionQueryModel model);

        /// <summary>
        /// 获取账号
        /// </summary>
        /// <returns>结果</returns>
        Task<IResultModel> GetAccount(AccountQueryModel model, AccountType type);

        /// <summary>
        /// 分配数据权限
        /// </summary>
        /// <param name="model">更新模型</param>
        /// <returns>结果</returns>
        Task<IResultModel> BindDataPermissions(AccountDataPermissionAddModel model);
    }
}
