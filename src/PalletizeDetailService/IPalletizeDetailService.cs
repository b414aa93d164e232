/*
 * Declares the palletize-detail operations (query, add, delete by id, load one record for editing,
 * and update), each awaited and returning an IResultModel.
 */
using System.Threading.Tasks;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Application.PalletizeDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.PalletizeDetail.Models;

namespace SysaTro.Module.Wms.Application.PalletizeDetailService
{
    public interface IPalletizeDetailService
    {
        Task<IResultModel> Query(PalletizeDetailQueryModel model);

        Task<IResultModel> Add(PalletizeDetailAddModel model);

        Task<IResultModel> Delete(long id);

        Task<IResultModel> Edit(long id);

        Task<IResultModel> Update(PalletizeDetailUpdateModel model);
    }
}
