/*
 * Pages accounts filtered to one account type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Cms.Domain.Account;
using SysaTro.Module.Cms.Domain.Account.Models;

namespace SysaTro.Module.Cms.Infrastructure.Repositories
{
    public class AccountRepository : RepositoryAbstract<AccountEntity>, IAccountRepository
    {
        public AccountRepository(CmsDbContext context) : base(context)
        {
        }

        /// <summary>
        /// Only accounts of the given type are returned, ordered by Id; paging follows the query
        /// model.
        /// </summary>
        public Task<IList<AccountEntity>> Query(AccountQueryModel model, AccountType type)
            => QueryPaged(model, q => q.Where(m => m.Type == type).OrderBy(m => m.Id));
    }
}
