using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Mapper.Abstractions;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.Shipment.Models;
using SysaTro.Module.Wms.Domain.Udone;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.ShipmentService
{
    /// <summary>
    /// 出库单主表  
    /// </summary>
    public interface IShipmentService
    {/// <summary>
     /// 分页查询
     /// </summary>
     /// <param name="model"></param>
     /// <returns></returns>
        Task<IResultModel> Query(ShipmentQueryModel model);

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> Add(ShipmentAddModel model);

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
        Task<IResultModel> Update(ShipmentUpdateModel model);

        /// <summary>
        ///  出库单excel导入功能
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> ExcelImport(ImportModel model);
        /// <summary>
        /// 获取所有可用的出库口
        /// </summary>
        /// <param name="inventoryLocId"></param>
        /// <returns></returns>
        Task<IResultModel<List<LocationEntity>>> GetStockOutPorts(long inventoryLocId);

        /// <summary>
        /// 出库创建
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        Task<IResultModel<ShipmentCreateDto>> Create(ShipmentCreateModel model, IUnitOfWork uow = null);

        /// <summary>
        /// 出库单分配
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        Task<IResultModel> STDAllocate(ShipmnetAllocateModel model, IUnitOfWork uow = null);

        /// <summary>
        /// 预分配 -出库单
        /// </summary>
        /// <param name="model"></param>
        /// <param name="uow"></param>
        /// <returns></returns>
        Task<IResultModel> STDPreAllocate(ShipmnetAllocateModel model, IUnitOfWork uow = null);

        /// <summary>
        /// 批量分配功能
        /// </summary>
        /// <returns></returns>
        Task<IResultModel> STDBatchAllocate();

        /// <summary>
        /// 自动分配任务
        /// </summary>
        /// <returns></returns>
        Task<IResultModel> STDAutoAllocateTask(long shipmentId = 0, string shipmentKey = null);

        /// <summary>
        /// 批量创建
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel> STDBatchAddDetail(BatchAddShipmentDetailModel model);

        /// <summary>
        /// 模型检测
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<IResultModel<BusCheckResultModel>> GetModelBusConfig(BusCheckRequestModel model);
    }
}
