using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Utils.Core.Result;
using SysaTro.Module.Cms.Domain.Account.Models;
using SysaTro.Module.Cms.Domain.AccountDataPermission;
using SysaTro.Module.Cms.Domain.AccountDataPermission.Models;

namespace SysaTro.Module.Cms.Application.AccountDataPermissionService
{
    /// <summary>
    /// 账户数据权限服务
    /// </summary>
    public interface IAccountDataPermissionService
    {
        /// <summary>
        /// 获取账户的数据权限（PropertyName为空时返回全部属性，每个属性一项）
        /// </summary>
        Task<List<QueryDataPermissionExtensions.DataPermission>> GetDataPermissions(AccountDataPermissionQueryModel model);

        /// <summary>
        /// 获取账号表（人员表）
        /// </summary>
        Task<IResultModel> GetAccount(AccountQueryModel model, AccountType type);
    }
}
