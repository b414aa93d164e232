using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;

namespace SysaTro.Module.Cms.Domain.Mime
{
    /// <summary>
    /// Mime仓储
    /// </summary>
    public interface IMimeRepository : IRepository<MimeEntity>
    {
        /// <summary>
        /// 按扩展名查询，未找到返回null
        /// </summary>
        Task<MimeEntity> Get(string ext);
    }
}
