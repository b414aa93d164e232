/*
 * Looks up a MIME type by extension in the table. When no row exists, a small built-in table of
 * spreadsheet and CSV types is used instead.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Cms.Domain.Mime;

namespace SysaTro.Module.Cms.Infrastructure.Repositories
{
    public class MimeRepository : RepositoryAbstract<MimeEntity>, IMimeRepository
    {
        /// <summary>
        /// 内置的Mime（导入所用的扩展名），Mime表中没有对应行时使用
        /// </summary>
        private static readonly Dictionary<string, string> BuiltIn = new Dictionary<string, string>
        {
            ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ["xls"] = "application/vnd.ms-excel",
            ["csv"] = "text/csv"
        };

        public MimeRepository(CmsDbContext context) : base(context)
        {
        }

        public async Task<MimeEntity> Get(string ext)
        {
            var entity = await Find(m => m.Ext == ext).FirstAsync();
            // A table row always wins over the built-in entry. The fallback entity is built in
            // memory and never saved. The lookup is exact and case-sensitive, so "XLSX" or ".xlsx"
            // gets no fallback, and the null check keeps TryGetValue from throwing.
            if (entity == null && ext != null && BuiltIn.TryGetValue(ext, out var value))
            {
                entity = new MimeEntity { Ext = ext, Value = value };
            }
            return entity;
        }
    }
}
