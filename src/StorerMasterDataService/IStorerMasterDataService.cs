using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Module.Cms.Application.AccountDataPermissionService.ViewModels;
using SysaTro.Module.Cms.Domain.AccountDataPermission.Models;
using SysaTro.Module.Wms.Application.StorerMasterDataService.ViewModels;
using SysaTro.Module.Wms.Domain.StorerMasterData.Models;
using System.Threading.Tasks;
using SysaTro.Module.Cms.Domain.Account.Models;

namespace SysaTro.Module.Wms.Application.StorerMasterDataService
{
    /// <summary>
    /// 货主主数据 - 服务定义
    /// </summary>
    public interface IStorerMasterDataService
    {
        /// <summary>
        /// 查询货主主数据
        /// </summary>
        /// <param name="model">查询条件模型</param>
        /// <returns>货主主数据结果模型</returns>
        Task<IResultModel> Query(StorerMasterDataQueryModel model);

        /// <summary>
        /// 添加货主主数据
        /// </summary>
        /// <param name="model">添加模型</param>
        /// <returns>货主主数据结果模型</returns>
        Task<IResultModel> Add(StorerMasterDataAddModel model);

        /// <summary>
        /// 删除货主主数据
        /// </summary>
        /// <param name="id">货主主数据唯一标识</param>
        /// <returns>货主主数据结果模型</returns>
        Task<IResultModel> Delete(long id);

        /// <summary>
        /// 编辑货主主数据
        /// </summary>
        /// <param name="id">货主主数据唯一标识</param>
        /// <returns>货主主数据编辑模型</returns>
        Task<IResultModel> Edit(long id);

        /// <summary>
        /// 更新货主主数据
        /// </summary>
        /// <param name="model">更新模型</param>
        /// <returns>货主主数据结果模型</returns>
        Task<IResultModel> Update(StorerMasterDataUpdateModel model);

        /// <summary>
        /// 获取货主主数据
        /// </summary>
        /// <param name="code">货主编码</param>
        /// <returns>货主主数据结果模型</returns>
        Task<IResultModel> Get(string code);

        /// <summary>
        /// Excel导入货主
        /// </summary>
        /// <param name="model">导入数据模型</param>
        Task<IResultModel> ExcelImport(ImportModel model);

        /// <summary>
        /// 获取货主列表
        /// </summary>
        /// <returns>货主结果</returns>
        Task<IResultModel> GetStorerList(StorerMasterDataQueryModel model);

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
