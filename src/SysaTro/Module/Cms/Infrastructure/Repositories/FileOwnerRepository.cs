/*
 * File owner rows stored through the CMS context, with inherited data access.
 */
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Cms.Domain.FileOwner;

namespace SysaTro.Module.Cms.Infrastructure.Repositories
{
    public class FileOwnerRepository : RepositoryAbstract<FileOwnerEntity>, IFileOwnerRepository
    {
        public FileOwnerRepository(CmsDbContext context) : base(context)
        {
        }
    }
}
