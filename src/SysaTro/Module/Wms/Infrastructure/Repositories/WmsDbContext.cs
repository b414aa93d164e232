/*
 * WMS database context; the base class maps this assembly's entity classes to tables.
 */
using SysaTro.Lib.Data.Core;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    /// <summary>
    /// WMS数据库上下文
    /// </summary>
    public class WmsDbContext : DbContext
    {
        public WmsDbContext(DbContextOptions options) : base(options)
        {
        }
    }
}
