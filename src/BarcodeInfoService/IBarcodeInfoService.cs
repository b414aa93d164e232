/*
 * Contract for barcode info maintenance: query, add, delete, load for edit and update, each keyed
 * by a long id and returning a result model.
 */
using System.Threading.Tasks;
using SysaTro.Module.Wms.Domain.BarcodeInfo.Models;
using SysaTro.Module.Wms.Application.BarcodeInfoService.ViewModels;

namespace SysaTro.Module.Wms.Application.BarcodeInfoService
{
    public interface IBarcodeInfoService
    {
        Task<IResultModel> Query(BarcodeInfoQueryModel model);

        Task<IResultModel> Add(BarcodeInfoAddModel model);

        Task<IResultModel> Delete(long id);

        Task<IResultModel> Edit(long id);

        Task<IResultModel> Update(BarcodeInfoUpdateModel model);
    }
}
