/*
 * Gives the dictionary item repository its storage by passing CmsDbContext to the
 * RepositoryAbstract base. It declares no members of its own, so every query comes from that base.
 */
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Cms.Infrastructure.Repositories;
using SysaTro.Module.Common.Domain.DictItem;

namespace SysaTro.Module.Common.Infrastructure.Repositories
{
    public class DictItemRepository : RepositoryAbstract<DictItemEntity>, IDictItemRepository
    {
        public DictItemRepository(CmsDbContext context) : base(context)
        {
        }
    }
}
