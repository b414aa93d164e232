/*
 * Database context for the CMS tables; start-up holds one instance and creates its tables.
 */
using SysaTro.Lib.Data.Core;

namespace SysaTro.Module.Cms.Infrastructure.Repositories
{
    /// <summary>
    /// CMS数据库上下文
    /// </summary>
    public class CmsDbContext : DbContext
    {
        public CmsDbContext(DbContextOptions options) : base(options)
        {
        }
    }
}
