/*
 * Contract for the area service: create, read, update and delete calls keyed by an int id, a
 * dropdown list, and three data-permission and account calls that match members of IUtilsService.
 */
using System.Threading.Tasks;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Module.Cms.Domain.Account.Models;
using SysaTro.Module.Cms.Domain.AccountDataPermission.Models;
using SysaTro.Module.Wms.Application.AreaService.ViewModels;
using SysaTro.Module.Wms.Domain.Area.Models;

namespace SysaTro.Module.Wms.Application.AreaService
{
    public interface IAreaService
    {
        Task<IResultModel> Query(AreaQueryModel model);

        Task<IResultModel> Add(AreaAddModel model);

        Task<IResultModel> Delete(int id);

        Task<IResultModel> Edit(int id);

        Task<IResultModel> Update(AreaUpdateModel model);

        Task<IResultModel> Get(int id);

        Task<IResultModel> QueryBindDataPermissions(AccountDataPermissionQueryModel model);

        Task<IResultModel> GetAccount(AccountQueryModel model, AccountType type);

        Task<IResultModel> GetAreaList(AreaQueryModel model);

        /// <summary>
        /// The add model comes from the Cms module's data-permission service, not from this
        /// module's view models.
        /// </summary>
        Task<IResultModel> BindDataPermissions(Cms.Application.AccountDataPermissionService.ViewModels.AccountDataPermissionAddModel model);
    }
}
