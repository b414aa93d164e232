using SysaTro.Lib.Data.Abstractions;

namespace SysaTro.Module.Cms.Domain.FileOwner
{
    /// <summary>
    /// 文件所有者仓储
    /// </summary>
    public interface IFileOwnerRepository : IRepository<FileOwnerEntity>
    {
    }
}
