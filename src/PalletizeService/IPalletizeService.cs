using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Application.PalletizeService.ViewModels;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.Palletize.Models;
using SysaTro.Module.Wms.Domain.Udone;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.PalletizeService
{
    /// <summary>
    /// 容器托盘表 
    /// </summary>
    public interface IPalletizeService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(PalletizeQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(PalletizeAddModel model);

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
        Task<IResultModel> Update(PalletizeUpdateModel model);
        /// <summary>
        /// 托盘列表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> PalletizeList(PalletizeCreateModel model);
        /// <summary>
        /// 创建托盘
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> PalletizeCreate(PalletizeNewCreateModel model);
        /// <summary>
        /// 托盘结算单
        /// </summary>
        /// <param name="palletizeId"></param>
        /// <param name="locId"></param>
        /// <returns></returns>
        Task<IResultModel> PalletizeReport(decimal palletizeId, int locId);
        /// <summary>
        /// 验证Lpn
        /// </summary>
        /// <param name="lpn"></param>
        /// <returns></returns>
        Task<IResultModel> ExistLpn(string lpn);

        /// <summary>
        /// Adds a pallet from the newer add model. PalletizeCreate and BatchCreate are the other
        /// ways to create pallets. BatchCreate can join a unit of work passed in by the caller;
        /// when that argument is left null, it runs without one supplied from outside.
        /// </summary>
        Task<IResultModel> PalletizeAdd(PalletizeNewAddModel model);
        /// <summary>
        /// 批量创建托盘
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        Task<IResultModel> BatchCreate(BatchPalletizeCreateModel model, IUnitOfWork uow = null);
    }
}
