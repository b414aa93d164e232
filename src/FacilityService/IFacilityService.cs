/*
 * Contract for facility maintenance: query, add, delete, load for edit and update, each keyed by a
 * long id and returning a result model.
 */
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.FacilityService.ViewModels;
using SysaTro.Module.Wms.Domain.Facility.Models;

namespace SysaTro.Module.Wms.Application.FacilityService
{
    public interface IFacilityService
    {
        Task<IResultModel> Query(FacilityQueryModel model);

        Task<IResultModel> Add(FacilityAddModel model);

        Task<IResultModel> Delete(long id);

        Task<IResultModel> Edit(long id);

        Task<IResultModel> Update(FacilityUpdateModel model);
    }
}
