/*
 * Allocates outbound shipments in bulk. Each entry point gathers shipment rows from the
 * repository, reduces them to distinct HeaderId values and awaits STDAllocate once per header, one
 * after another. A failed allocation is logged through _messageLogger and the loop moves on to the
 * next header. Two private helpers filter location lists: one matches on StationCode, the other on
 * Group and Layer together.
 */
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Lib.OSS.Abstractions;
using SysaTro.Lib.Utils.Core;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.InventoryService;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.Shipment.Models;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Transactions;

namespace SysaTro.Module.Wms.Application.ShipmentService
{
    public partial class ShipmentService : IShipmentService
    {
     
        /// <summary>
        /// Plain data holder pairing a task id with integer From and To values and an Lpn string.
        /// </summary>
        public class Taskway
        {
            public long TaskId { get; set; }      
            public int From { get; set; }    
            public int To { get; set; }
            public string Lpn { get; set; }

        }

        #region 轮询自动出库

        /// <summary>
        /// Keeps each stock outport whose StationCode matches at least one pick outport, in
        /// stockOutPorts order. For example, stock A,B,C and pick B,C,D give B,C. A duplicate in
        /// pickOutPorts adds nothing extra.
        /// </summary>
        private List<LocationEntity> GetOutports(List<LocationEntity> stockOutPorts, List<LocationEntity> pickOutPorts)
        {
            var result = new List<LocationEntity>();
            var resultmodel = new ResultModel<List<LocationEntity>>();
            stockOutPorts.ForEach(outPort =>
            {
                if (pickOutPorts.Where(m => m.StationCode == outPort.StationCode).Count() > 0)
                {
                    result.Add(outPort);
                }
            });

            var stuckoutList = stockOutPorts.Where(m => pickOutPorts.Any(n => n.StationCode == m.StationCode)).ToList();
            return result;
        }



        /// <summary>
        /// Keeps each pick station that shares both Group and Layer with some stock outport, in
        /// pickStations order. A station at group 2, layer 3 survives only if some outport has
        /// group 2 and layer 3; a match on one field alone is not enough.
        /// </summary>
        private List<LocationEntity> GetPickStations(List<LocationEntity> stockOutPorts, List<LocationEntity> pickStations)
        {
            var result = new List<LocationEntity>();
            var resultmodel = new ResultModel<List<LocationEntity>>();

            pickStations.ForEach(station =>
            {
                if (stockOutPorts.Where(m => m.Group == station.Group && m.Layer == station.Layer).Count() > 0)
                {
                    result.Add(station);
                }
            });
            var stuckstationlist = stockOutPorts.Where(m => pickStations.Any(n => n.Group == m.Group && n.Layer == m.Layer)).ToList();
            return result;
        }


        /// <summary>
        /// Pairs a shipment id with a boolean allocation flag.
        /// </summary>
        public class AllocateOrder
        {
            public long ShipmentId { get; set; }
            public bool AllocateFlag { get; set; }
        }

        /// <summary>
        /// 将未分配的订单进行分配，批量分配会使用分配堆垛机，机器人，升降机，传送带策略
        /// </summary>
        public async Task<IResultModel> STDBatchAllocate()
        {
            try
            {
                var shipmentlist = new List<ShipmentEntity>();

                // An empty query model is passed, so the candidate set is whatever
                // QueryAutoAllocate selects on its own.
                shipmentlist = _repository.QueryAutoAllocate(new ShipmentQueryModel());
             
                // The comparison is an exact string match, so a row whose Tactics is null still
                // passes the filter.
                shipmentlist = shipmentlist.Where(t=>t.Tactics!="3012").ToList();//不能分配补货单据;
                if (shipmentlist.Count > 0)
                {
                    // Several rows can share one HeaderId, so allocation runs per header, not per
                    // row. For example, HeaderIds 7, 7 and 9 lead to two STDAllocate calls.
                    var distinctShipment = shipmentlist.Select(t => t.HeaderId).Distinct().ToList();
                    for (int i = 0; i < distinctShipment.Count; i++)
                    {
                        var model = new ShipmnetAllocateModel();
                        model.ShipmentId = distinctShipment[i].ToLong();
                        // A failed result does not stop the loop or change the final result, which
                        // stays Success.
                        var result = await this.STDAllocate(model, null);
                        if (!result.Successful)
                        {
                            await _messageLogger.MessageLog("出库分配失败=>", MethodBase.GetCurrentMethod(), distinctShipment[i].ToString(), distinctShipment[i].ToString(), string.Format("出库单ID{0}-{1}", distinctShipment[i], result.Msg));
                            continue;
                        }
                    }
                }
                return ResultModel.Success();
            }
            catch (Exception ex)
            {
                // An exception from the query or from any STDAllocate call ends the loop, so
                // headers after it are not attempted in this pass.
                return ResultModel.Failed(string.Format("出库轮询异常：{0}", ex.Message));
            }
        }

        /// <summary>
        /// 标准物料自动分配任务
        /// </summary>
        /// <param name="shipmentId">单据ID</param>
        /// <param name="shipmentKey">单据ID列表</param>
        /// <returns></returns>
        public async Task<IResultModel> STDAutoAllocateTask(long shipmentId = 0, string shipmentKey = null)
        {
            var taskListModel = new List<AllocateOrder>();
            var shipmentlist = new List<ShipmentEntity>();


            // A non-empty shipmentKey takes precedence over shipmentId. If the key is empty and
            // the id is 0, the auto-allocate query is used instead, and unlike the batch path no
            // Tactics filter is applied.
            if (!string.IsNullOrEmpty(shipmentKey))
            {
                // Each part is parsed as a long.
                var shipmentIds = shipmentKey.Split(',').Select(m => m.ToLong()).ToList();
                shipmentlist = _repository.QueryIdsByShipmentQueryModel(new ShipmentNosQueryModel()
                {
                    Ids = shipmentIds
                });
            }
            else if ((shipmentId != 0))
            {
                // The single entity is wrapped in a list so the same distinct-header loop below
                // can handle it.
                shipmentlist = new List<ShipmentEntity>() { _repository.Get(shipmentId) };
            }
            else
            {
                shipmentlist = _repository.QueryAutoAllocate(new ShipmentQueryModel());
            }

            if (shipmentlist.Count > 0)
            {
                // Rows are grouped by HeaderId the same way as in the batch path, so each header
                // is allocated once.
                var distinctShipment = shipmentlist.Select(t => t.HeaderId).Distinct().ToList();
                for (int i = 0; i < distinctShipment.Count; i++)
                {
                    var model = new ShipmnetAllocateModel();
                    model.ShipmentId = distinctShipment[i].ToLong();
                    var result = await this.STDAllocate(model, null);
                    if (!result.Successful)
                    {
                        await _messageLogger.MessageLog("出库分配失败=>", MethodBase.GetCurrentMethod(), distinctShipment[i].ToString(), distinctShipment[i].ToString(), result.Msg);
                        continue;
                    }
                }
            }

            // There is no try/catch in this method, so exceptions reach the caller instead of
            // becoming a failed result.
            return ResultModel.Success();
        }
        #endregion


    }
}
