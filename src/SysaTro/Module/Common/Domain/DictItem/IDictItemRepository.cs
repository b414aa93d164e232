using SysaTro.Lib.Data.Abstractions;

namespace SysaTro.Module.Common.Domain.DictItem
{
    /// <summary>
    /// 字典项仓储
    /// </summary>
    public interface IDictItemRepository : IRepository<DictItemEntity>
    {
    }
}
