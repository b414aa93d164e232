/*
 * Declares the message backup operations: query, add, delete, edit-load and update. ExcelImport
 * takes the upload options and the received file's details, stores the file and imports its rows.
 */
using SysaTro.Lib.Currency;
using SysaTro.Module.Cms.Application.FileService.ViewModels;
using SysaTro.Module.Wms.Application.MessageBackupService.ViewModels;
using SysaTro.Module.Wms.Domain.MessageBackup.Models;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.MessageBackupService
{
    public interface IMessageBackupService
    {
        Task<IResultModel> Query(MessageBackupQueryModel model);
        Task<IResultModel> Add(MessageBackupAddModel model);
        Task<IResultModel> Delete(long id);
        Task<IResultModel> Edit(long id);
        Task<IResultModel> Update(MessageBackupUpdateModel model);

         Task<IResultModel> ExcelImport(FileUploadModel model, Lib.Utils.Core.Files.FileInfo fileInfo);
    }
}
