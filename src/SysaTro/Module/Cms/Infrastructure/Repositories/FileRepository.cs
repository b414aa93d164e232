/*
 * File rows stored through the CMS context, with inherited access.
 */
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Cms.Domain.File;

namespace SysaTro.Module.Cms.Infrastructure.Repositories
{
    public class FileRepository : RepositoryAbstract<FileEntity>, IFileRepository
    {
        public FileRepository(CmsDbContext context) : base(context)
        {
        }
    }
}
