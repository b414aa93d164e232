/*
 * Permission rows stored through the CMS context; all data access is inherited from the repository
 * base.
 */
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Cms.Domain.AccountDataPermission;

namespace SysaTro.Module.Cms.Infrastructure.Repositories
{
    public class AccountDataPermissionRepository : RepositoryAbstract<AccountDataPermissionEntity>, IAccountDataPermissionRepository
    {
        public AccountDataPermissionRepository(CmsDbContext context) : base(context)
        {
        }
    }
}
