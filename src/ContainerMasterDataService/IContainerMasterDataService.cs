/*
 * Contract for container master data maintenance: query, add, delete, load for edit and update,
 * each keyed by a long id and returning a result model.
 */
using System.Threading.Tasks;
using SysaTro.Module.Wms.Domain.ContainerMasterData.Models;
using SysaTro.Module.Wms.Application.ContainerMasterDataService.ViewModels;

namespace SysaTro.Module.Wms.Application.ContainerMasterDataService
{
    public interface IContainerMasterDataService
    {
        Task<IResultModel> Query(ContainerMasterDataQueryModel model);

        Task<IResultModel> Add(ContainerMasterDataAddModel model);

        Task<IResultModel> Delete(long id);

        Task<IResultModel> Edit(long id);

        Task<IResultModel> Update(ContainerMasterDataUpdateModel model);
    }
}
