using System.Threading.Tasks;
using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Domain.MessageBackup;
using SysaTro.Module.Wms.Domain.MessageBackupHeader;
using SysaTro.Module.Wms.Domain.MessageBackupHeader.Models;
using SysaTro.Module.Wms.Domain.Udone;
using SysaTro.Module.Wms.Application.MessageBackupHeaderService.ViewModels;

namespace SysaTro.Module.Wms.Application.MessageBackupHeaderService
{
    /// <summary>
    /// Contract for message backup header records. Delete and Edit take a single long id, whatever
    /// the batch wording in the Delete summary suggests.
    /// </summary>
    public interface IMessageBackupHeaderService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(MessageBackupHeaderQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(MessageBackupHeaderAddModel model);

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
        Task<IResultModel> Update(MessageBackupHeaderUpdateModel model);

    }
}
