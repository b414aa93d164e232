using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Cms.Application.FileService.ViewModels;
using SysaTro.Module.Wms.Application.MessageBackupService.ViewModels;
using SysaTro.Module.Wms.Domain.MessageBackup;
using SysaTro.Module.Wms.Domain.MessageBackup.Models;
using SysaTro.Module.Wms.Domain.Udone;
using System.Threading.Tasks;
using SysaTro.Lib.Utils.Core.Files;

namespace SysaTro.Module.Wms.Application.MessageBackupService
{
    /// <summary>
    /// Contract for message backup records. It adds an Excel import to the usual create, read,
    /// update and delete members.
    /// </summary>
    public interface IMessageBackupService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(MessageBackupQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(MessageBackupAddModel model);

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Delete(long id);

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Edit(long id);
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Update(MessageBackupUpdateModel model);
        /// <summary>
        /// Imports backup records from an uploaded file. The caller passes both the upload model
        /// and the FileInfo that describes the stored file.
        /// </summary>
        Task<IResultModel> ExcelImport(FileUploadModel model, FileInfo fileInfo);

    }
}
