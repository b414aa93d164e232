using SysaTro.Lib.Data.Abstractions;

namespace SysaTro.Module.Cms.Domain.AccountDataPermission
{
    /// <summary>
    /// 账户数据权限仓储
    /// </summary>
    public interface IAccountDataPermissionRepository : IRepository<AccountDataPermissionEntity>
    {
    }
}
