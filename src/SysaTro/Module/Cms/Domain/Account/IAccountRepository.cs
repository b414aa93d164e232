using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Cms.Domain.Account.Models;

namespace SysaTro.Module.Cms.Domain.Account
{
    /// <summary>
    /// 账户仓储
    /// </summary>
    public interface IAccountRepository : IRepository<AccountEntity>
    {
        /// <summary>
        /// 按账户类型查询（分页，设置总数）
        /// </summary>
        Task<IList<AccountEntity>> Query(AccountQueryModel model, AccountType type);
    }
}
