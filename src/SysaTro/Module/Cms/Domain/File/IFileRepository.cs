using SysaTro.Lib.Data.Abstractions;

namespace SysaTro.Module.Cms.Domain.File
{
    /// <summary>
    /// 文件仓储
    /// </summary>
    public interface IFileRepository : IRepository<FileEntity>
    {
    }
}
