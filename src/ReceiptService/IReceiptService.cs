using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.ReceiptService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.Receipt.Models;
using SysaTro.Module.Wms.Domain.Udone;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.ReceiptService
{
    /// <summary>
    /// 入库单主表  
    /// </summary>
    public interface IReceiptService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(ReceiptQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(ReceiptAddModel model);

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IResultModel> Delete(long id);

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Cancelled(ReceiptUpdateModel model);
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
        Task<IResultModel> Update(ReceiptUpdateModel model);

        /// <summary>
        /// 根据入库单状态查询入库单(列表)
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        Task<IResultModel> QueryByReceiptStatus(int status);

        /// <summary>
        /// 入库单Excel导入
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> ExcelImport(ImportModel model);

        /// <summary>
        /// 获取收货口
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel<List<LogisticsTaskPath>>> GetReceiptPathRote(PalletizeEntity model);

        /// <summary>
        /// 入库单自动创建物流任务
        /// </summary>
        /// <param name="model"></param>
        /// <param name="_logisticsTaskWays"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        Task<IResultModel> ReceiptLogisticsTask(ReceiptLogisticsTaskModel model, List<SysaTro.Module.Wms.Application.WmsCore.Abstractions.LogisticsTaskWay> _logisticsTaskWays = null, IUnitOfWork uow = null);
        /// <summary>
        /// 入库单创建
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        Task<IResultModel<ReceiptCreateDto>> Create(ReceiptCreateModel model, IUnitOfWork uow = null);

        /// <summary>
        /// 收货任务列表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> PalletizeTaskList(ReceiptQueryModel model);

        /// <summary>
        ///  入库资料
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> PalletizeTaskData(ReceiptQueryModel  model);
    }
}
