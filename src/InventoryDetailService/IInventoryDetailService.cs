/*
 * Contract for inventory detail maintenance: query, add, delete, load for edit and update, each
 * keyed by a long id and returning a result model.
 */
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.InventoryDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.InventoryDetail.Models;

namespace SysaTro.Module.Wms.Application.InventoryDetailService
{
    public interface IInventoryDetailService
    {
        Task<IResultModel> Query(InventoryDetailQueryModel model);

        Task<IResultModel> Add(InventoryDetailAddModel model);

        Task<IResultModel> Delete(long id);

        Task<IResultModel> Edit(long id);

        Task<IResultModel> Update(InventoryDetailUpdateModel model);
    }
}
