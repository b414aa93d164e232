/*
 * Checks whether a storage location is occupied, works out its fullness status, and supplies error
 * text and shelf-layer options for a warehouse view. LocationCheck queries the inventory and
 * logistics task repositories and reports occupancy by returning true, with a reason in its out
 * parameter. GetFullLocStatus looks up the master data of the location's SKU.
 * GetLocationErrorByLocationCode finds a location by area and code, then asks for its status and
 * error. LocationVisualGetLayer turns an area's highest layer number into a numbered option list.
 */
using SysaTro.Lib.Data.Abstractions.Enums;
using SysaTro.Module.Wms.Application.LocationService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.LocationService
{
    public partial class LocationService: ILocationService
    {
        /// <summary>
        /// 检查储位 buisness/LocationCheck
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private bool LocationCheck(LocationEntity entity, out string errorReason)
        {
            // Returns true with errorReason set when the location counts as occupied, and false
            // otherwise. A null entity also returns false but sets a reason, so callers must read
            // errorReason too.
            bool Result = false;
            errorReason = string.Empty;

            if (entity == null)
            {
                errorReason = "LocationEntity is null.";
                return false;
            }
            //检查LOC是否已存在有Lpn的库存
            if (entity.LocationType == LocationType.Storage)
            {
                //1存有LPN的库位不允许存在其它LPN的库存
                if (entity.Lpn.NotNull())
                {
                    // If the location holds a barcode but has no inventory row, it is occupied by
                    // the barcode alone.
                    if (!_inventoryRepository.Exists(m => m.LocId == entity.Id)) 
                    {
                        errorReason = "储位有条码占用，无库存";
                        return true;
                    }
                    //相同LPN可存多个SKU
                    var query = _inventoryRepository.Find(m => entity.TakeUpType != TakeUpType.LpnOrSku && entity.TakeUpType != TakeUpType.Free &&
                           m.LocId == entity.Id && m.Lpn == entity.Lpn, true);
                    // Available quantity is Qty minus the expected, allocated, picked, transfer,
                    // pending move-in and archived quantities. For example, 10-0-4-3-0-0-3 = 0,
                    // which is not available.
                    var availableQuery = _inventoryRepository.Find(m => entity.TakeUpType != TakeUpType.LpnOrSku &&
                           //条件：相同LPN、可用库存大于0
                           m.LocId == entity.Id && m.Lpn == entity.Lpn && ((m.Qty - m.QtyExpected - m.QtyAllocated - m.QtyPicked - m.QtyTransfer - m.PendingMoveIn - m.ArchiveQty) > 0), true)
                        .Select(n=>n.Lpn);


                    // All rows share the location's barcode, so one row with stock available
                    // empties invList. invList is non-empty only when rows exist and none of them
                    // has stock available.
                    var invList = query.Where(m=>m.Lpn, QueryOperator.NotIn, availableQuery).ToList();
                    if (invList.Count() > 0)
                    {
                        errorReason = "储位有条码占用，无可用库存";
                        return true;
                    }
                }
                else if (entity.Lpn.IsNull())
                {
                    // Without a barcode, any row here with positive available quantity marks the
                    // location occupied.
                    Result = _inventoryRepository.Exists(m => m.LocId == entity.Id && (m.Qty - m.QtyExpected - m.QtyAllocated - m.QtyPicked - m.QtyTransfer - m.PendingMoveIn - m.ArchiveQty) > 0);
                    if (Result)
                    {
                        errorReason = "有库存，储位无条码占用";
                        return true;
                    }
                }
            }
            // Non-storage locations skip the inventory checks and come straight here. LpnOrMul and
            // Once add no checks and end at return false.
            switch (entity.TakeUpType)
            {
                case TakeUpType.LpnOrSku://只可存在一个SKU/n个LPN 且没有在途任务的入库移转任务
                    // Open tasks are those waiting, in progress or counting. Here a task matches
                    // by source location or by barcode, and the location is reported occupied when
                    // no match is found.
                    Result = _logisticsTaskRepository.Exists(m => (m.LocFrom == entity.Id || m.Lpn == entity.Lpn) &&
                     (m.LogisticsStatus == LogisticsStatus.Waiting || m.LogisticsStatus == LogisticsStatus.InProgress || m.LogisticsStatus == LogisticsStatus.Counting));
                    if (!Result)
                    {
                        errorReason = "储位有任务占用，无入库在途任务";
                        return true;
                    }
                    break;
                case TakeUpType.LpnTimes://只可存在不可拆分LPN且不大于容器数量
                    Result = _logisticsTaskRepository.Exists(m => m.LocFrom == entity.Id &&
                    (m.LogisticsStatus == LogisticsStatus.Waiting || m.LogisticsStatus == LogisticsStatus.InProgress || m.LogisticsStatus == LogisticsStatus.Counting));
                    if (!Result)
                    {
                        errorReason = "储位有任务占用，无出库|移动在途任务";
                        return true;
                    }
                    break;
                case TakeUpType.LpnOrMul://可存在n个SKU/n个LPN
                    break;
                case TakeUpType.Once://只可存在单条LPN
                    break;
            }
            
            
            return false;
        }

        /// <summary>
        /// 获取储位的状态，可用、整箱、托盘等
        /// </summary>
        /// <returns></returns>
        private async Task<LocationStatus> GetFullLocStatus(LocationEntity entity)
        {
            // Full is the default, so a null entity, a missing barcode or SKU, or a SKU without
            // master data all give Full. Only a Container or Tray SKU type gives Container.
            LocationStatus status = LocationStatus.Full;
            if (entity != null)
            {
                if (entity.Lpn.NotNull() && entity.Sku.NotNull())
                {
                    SkuMasterDataEntity skuEntity = await (_skuMasterDataRepository.Find(m => m.Sku == entity.Sku, true).FirstAsync());
                    if (skuEntity != null)
                    {
                        if (skuEntity.SkuType == SkuType.Container || skuEntity.SkuType == SkuType.Tray)
                        {
                            status = LocationStatus.Container;
                        }
                        else
                        {
                            status = LocationStatus.Full;
                        }
                    }
                }
            }
            return status;
        }

        public async Task<string> GetLocationErrorByLocationCode(int areaId, string locationCode)
        {
            LocationEntity locEntity = await _repository.Find(m => m.AreaId == areaId && m.LocationCode == locationCode, true).FirstAsync();
            if (locEntity == null)
            {
                return "Entity is null.";
            }
            (LocationStatus status, string errorReason) = await GetLocationStatusWithError(locEntity);
            // Only the error reason is passed back; an empty string means no error.
            if (errorReason.NotNull())
                return errorReason;
            return string.Empty;
        }

        public async Task<IResultModel> LocationVisualGetLayer(LocationQueryModel model)
        {
            if (!model.AreaId.HasValue)
            {
                return ResultModel.Failed(string.Format("库区ID必填"));
            }

            int maxlayer = await _repository.Find(m => m.AreaId == model.AreaId, true).MaxAsync(m =>m.Layer);
            // A highest layer of 0 is treated as a shelf-layer error for the area.
            if(maxlayer == 0) return ResultModel.Failed(string.Format("库区ID：{0}货架层异常",model.AreaId));
            List<OptionResultModel> layers = new List<OptionResultModel>();
            // For a highest layer of 3, this builds three options with Values 1, 2 and 3.
            for(int i = 1;i<= maxlayer; i++)
            {

                OptionResultModel layer = new OptionResultModel()
                {
                    Label = string.Format("第{0}层", i),
                    Value = i
                };
                layers.Add(layer);
            }
            return ResultModel.Success(layers);
        }
    }
}
