/*
 * Declares async query, add, delete, edit-load and update operations on message backup header
 * records, each returning an IResultModel.
 */
using SysaTro.Lib.Currency;
using SysaTro.Module.Wms.Application.MessageBackupHeaderService.ViewModels;
using SysaTro.Module.Wms.Domain.MessageBackupHeader.Models;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.MessageBackupHeaderService
{
    public interface IMessageBackupHeaderService
    {
        Task<IResultModel> Query(MessageBackupHeaderQueryModel model);
        Task<IResultModel> Add(MessageBackupHeaderAddModel model);
        Task<IResultModel> Delete(long id);
        /// <summary>
        /// Only loads a record for editing; Update saves it.
        /// </summary>
        Task<IResultModel> Edit(long id);
        Task<IResultModel> Update(MessageBackupHeaderUpdateModel model);
    }
}
