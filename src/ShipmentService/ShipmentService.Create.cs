/*
 * Creates outbound shipment orders. Each method validates the request, resolves the conveyor pick
 * stations for the shipment's group and layer, maps the header and its detail lines to entities,
 * stores them in a unit of work, writes a transaction log and may start standard allocation. When
 * no unit of work is passed in, the method opens its own, commits it only if every insert
 * succeeded and disposes it in the finally block. A unit of work supplied by the caller is neither
 * committed nor disposed, and auto-allocation is skipped. CreateBackup returns a plain result;
 * Create also skips station checks for flat storage areas and returns the mapped header and
 * details.
 */
using AutoMapper;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Utils.Core;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Module.Wms.Domain.ShipmentDetail.Models;
using SysaTro.Module.Wms.Domain.Transfer;
using SysaTro.Module.Wms.Infrastructure;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using SysaTro.Lib.Data.Query;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using static SysaTro.Module.Wms.Domain.EnumCommon.InvHandleType;

namespace SysaTro.Module.Wms.Application.ShipmentService
{
    /// <inheritdoc cref="IShipmentService" />
    public partial class ShipmentService : IShipmentService
    {
        /// <summary>
        /// Returns HasExists for a duplicate external key and a failed result with a message for
        /// each validation failure. On success the result combines the outcome of the inserts and,
        /// when it runs, of auto-allocation.
        /// </summary>
        public async Task<IResultModel> CreateBackup(ShipmentCreateModel model, IUnitOfWork uow = null)
        {
          bool result = true;
          bool hasTran = true;
          IList<LocationEntity> picklocationList = new List<LocationEntity>();
          LocationEntity picklocationFirst = new LocationEntity();
          // Without a unit of work from the caller, one is opened here and hasTran becomes false.
          // This makes the method responsible for committing, auto-allocating and disposing.
          if (uow == null)
          {
            uow = _dbContext.NewUnitOfWork();
            hasTran = false;
          }
          try
          {
            // Details is counted and indexed later, so a missing header or detail list ends
            // creation before any query or insert.
            if (model.ShipmentHeader == null || model.ShipmentHeader.Details == null)
            {
              result = false;
              return ResultModel.Failed("出库单创建参数据异常");
            }
            //通过外部订单号判断出库单是否存在
            if (!string.IsNullOrEmpty(model.ShipmentHeader.ExternShipmentKey))
            {
              // A non-empty external order key must not already exist on a shipment. An empty key
              // skips this check, so such orders are never rejected as duplicates.
              if (await _repository.ExistsAsync(t => t.ExternShipmentKey == model.ShipmentHeader.ExternShipmentKey))
                return ResultModel.HasExists;
            }
            //通过卸货口获取拣货组、层、输送线，如出库口位置不正确无法下发任务
     
            if (!string.IsNullOrEmpty(model.ShipmentHeader.PlaceOfLoading))//有指定拣货站点
            {              
              // Station resolution tries the loading place first and matches enabled locations by
              // station code. Any enabled match is accepted, whatever its area or location type.
              picklocationList = await _locationRepository.QueryAll(new LocationQueryModel
              {
                StationCode = model.ShipmentHeader.PlaceOfLoading,
                Enabled = Domain.EnumCommon.Enabled.Enable
              });
              if (picklocationList.Count == 0)
              {
                result = false;
                return ResultModel.Failed("出库单创建：外部订单：" + model.ShipmentHeader.ExternShipmentKey + "，拣货站点：" + model.ShipmentHeader.PlaceOfLoading + "，找不到输送组、层");
              }
            }
            else
            {
              // Without a loading place, the discharge place is used as a grid value. Only enabled
              // conveyor entrance or exit locations in the in/out area (出入区) count, and an order
              // with neither value is rejected.
              if (!string.IsNullOrEmpty(model.ShipmentHeader.PlaceOfDischarge))//未指定拣货站点,有卸货站点（拣货组）
              {
                
                IList<LocationEntity> picklocations = await _locationRepository.QueryAll(new LocationQueryModel
                {
                  Grid = model.ShipmentHeader.PlaceOfDischarge,//卸货站点（拣货组）
                  Enabled = Domain.EnumCommon.Enabled.Enable
                });
                picklocationList = picklocations.Where(
                  t => t.ExAreaType == AreaType.出入区 &&
                  (t.LocationType == LocationType.输送入口 || t.LocationType == LocationType.输送出口)).ToList();
                if (picklocationList.Count == 0)
                {
                  result = false;
                  return ResultModel.Failed("出库单创建：外部订单：" + model.ShipmentHeader.ExternShipmentKey + "，卸货站点：" + model.ShipmentHeader.PlaceOfDischarge + "，找不到同组的输送站点");
                }
              }
              else
              {
                result = false;
                return ResultModel.Failed("出库单创建：外部订单：" + model.ShipmentHeader.ExternShipmentKey + "，未配置拣货站点或卸货站点(拣货组)");
              }
            }
            // Only the first resolved location is used. Its Layer and Group select every enabled
            // location on the same group and layer. The list is non-empty here because each branch
            // above returns when it finds nothing.
            picklocationFirst = picklocationList.FirstOrDefault();
            //同组同层位置
            picklocationList = await _locationRepository.QueryAll(new LocationQueryModel
            {
              Layer = picklocationFirst.Layer,
              Group = picklocationFirst.Group,
              Enabled = Domain.EnumCommon.Enabled.Enable
            });
            if (picklocationList.Count == 0)
            {
              result = false;
              return ResultModel.Failed("出库单创建：外部订单：" + model.ShipmentHeader.ExternShipmentKey + "，组：" + picklocationFirst.Group + "，层：" + picklocationFirst.Layer + "，找不到出库口");
            }
            //非出入区的输送口
            List<string> outPointList = picklocationList.Where(t => (t.LocationType == LocationType.输送入口 || t.LocationType == LocationType.输送出口) && t.ExAreaType != AreaType.出入区).Select(t => t.StationCode).ToList();         
            int outlocationarea = picklocationList.Where(t => (t.LocationType == LocationType.输送入口 || t.LocationType == LocationType.输送出口) && t.ExAreaType != AreaType.出入区).Select(t => t.AreaId).ToList().FirstOrDefault();
            // The group and layer must also contain at least one conveyor entrance or exit outside
            // the in/out area, which the message calls the storage-area outlet. Otherwise the
            // order is rejected before anything is written.
            if (outPointList.Count == 0)
            {
              result = false;
              return ResultModel.Failed("出库单创建：外部订单：" + model.ShipmentHeader.ExternShipmentKey + "，组：" + picklocationFirst.Group + "，层：" + picklocationFirst.Layer + "，存储区找不到出货口");
            }

            #region 创建出库单主从信息           

            //主表：订单批次(预约批号)，外部单号、订单类型需要前置配置检验（对接方）
            var header = _mapper.Map<ShipmentEntity>(model.ShipmentHeader);          
            //出库单号 
            header.ShipmentKey = OrderPrefix.出库单.ToInt().ToString() + IdHelper.NextId();

            // The shipment number is the numeric shipment order prefix followed by a generated id,
            // set before the insert so the details can copy it. result guards each insert, so once
            // one fails the later inserts are skipped.
            if (result) result = await _repository.AddAsync(header, uow);

            //明细表：（对接方）
            var details = _mapper.Map<IEnumerable<ShipmentDetailEntity>>(model.ShipmentHeader.Details).ToList();
            // Detail lines are numbered from 1 in request order, so the third detail gets
            // ShipmentLine 3 (cast to short). Each detail also copies header.Id, read after the
            // header insert, and the header's ShipmentKey.
            for (int i = 0; i < model.ShipmentHeader.Details.Count; i++)
            {
              details[i].ParentId = header.Id;
              details[i].ShipmentKey = header.ShipmentKey;
              details[i].ShipmentLine = (short)(i + 1);
            }            
            // All details are inserted here in one batch call; Create inserts them one at a time.
            if (details.Any())
            {
              if (result)
                result = await _detailrepository.AddAsync(details, uow);
            }
              
            //生成事物日志
            await _utils.TransmitLog("Shipment", BusinessType.Create.ToString(), header.ShipmentKey, header.Id, header.WhseId, header.AreaId, details[0].Lpn, null, null, null);
            #endregion
           
            // Commit happens only when this method owns the unit of work and every insert reported
            // success. In every other case nothing is committed here, and an owned unit of work is
            // only disposed in finally.
            if (!hasTran)
            {
              if (result)
                uow.Commit();
            }
            var config = _configProvider.Get<WmsConfig>();
            var tacticsList = _utils.ResolveTactics(header.Tactics);          
            // Auto-allocation is on when the header's own tactics include T3011, or when the
            // global config has an enabled T3011 entry for the allocation step (出库单分配). The
            // entry's StepTactics is compared as an int against the tactic's value.
            var autoAllocate = tacticsList.Exists(m => m.Equals(WorkflowTactics.T3011出库单创建自动分配)) || (config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.出库单分配 && (int)m.StepTactics == WorkflowTactics.T3011出库单创建自动分配.ToValue().ToInt() && m.Enabled == Enabled.Enable));
            if (!hasTran && result && autoAllocate)
            {
              // Allocation runs only after this method has committed its own unit of work, and it
              // is called without a unit of work. A failure is returned as a failed result even
              // though the shipment was already committed.
              var stdallocate = await STDAllocate(new ShipmnetAllocateModel { ShipmentId = header.Id, SourceOrderType = model.ShipmentHeader.SourceOrderType }, null);
              if (!stdallocate.Successful)
              {
                result = false;
                return ResultModel.Failed("出库单创建执行异常=>" + stdallocate.Msg);
              }
            }
            
            return ResultModel.Result(result);
          }
          catch (Exception ex)
          {
            // Any exception raised inside the try becomes a failed result carrying the full
            // exception text, so callers get a result rather than an exception.
            result = false;
            return ResultModel.Failed("出库单创建执行异常=>" + ex.ToString());
          }
          finally
          {
            // Disposal follows ownership: a unit of work supplied by the caller stays open for the
            // caller to commit or discard.
            if (!hasTran)
            {
              uow.Dispose();
            }
          }
        }


        /// <summary>
        /// Follows the same steps as CreateBackup. A duplicate external key here yields a failed
        /// result with a message, and success returns the mapped header together with its detail
        /// DTOs.
        /// </summary>
        public async Task<IResultModel<ShipmentCreateDto>> Create(ShipmentCreateModel model, IUnitOfWork uow = null)
        {
          var shipmentCreateDto = new ShipmentCreateDto();
          var resultModel = new ResultModel<ShipmentCreateDto>();
          // isFlat defaults to false, so an AreaId with no matching area still goes through
          // station validation.
          bool isFlat = false;
          bool result = true;
          bool hasTran = true;
          IList<LocationEntity> picklocationList = new List<LocationEntity>();
          LocationEntity picklocationFirst = new LocationEntity();
          if (uow == null)
          {
            uow = _dbContext.NewUnitOfWork();
            hasTran = false;
          }
          try
          {
            if (model.ShipmentHeader == null || model.ShipmentHeader.Details == null)
            {
              result = false;
              return resultModel.Failed("出库单创建参数据异常");
            }
            //通过外部订单号判断出库单是否存在
            if (!string.IsNullOrEmpty(model.ShipmentHeader.ExternShipmentKey))
            {
              if (await _repository.ExistsAsync(t => t.ExternShipmentKey == model.ShipmentHeader.ExternShipmentKey))
                return resultModel.Failed("出库单【"+ model.ShipmentHeader.ExternShipmentKey + "】已存在!");
            }
            //判断库区是否是平库，则无需校验计划口,是平库
            AreaEntity area = await _areaRepository.GetAsync(model.ShipmentHeader.AreaId);
            // An area whose AreaType is flat storage (平库区) needs no conveyor station, so the whole
            // station-resolution block below is skipped for it.
            if (area != null)
            {
              isFlat = (area.AreaType == AreaType.平库区);
            }
            //通过卸货口获取拣货组、层、输送线，如出库口位置不正确无法下发任务
            if (!isFlat)
            {
              // Station resolution uses the same order as CreateBackup: loading place by station
              // code, else the discharge grid filtered to in/out-area conveyor ports, else
              // rejection.
              if (!string.IsNullOrEmpty(model.ShipmentHeader.PlaceOfLoading))//有指定拣货站点
              {
                picklocationList = await _locationRepository.QueryAll(new LocationQueryModel
                {
                  StationCode = model.ShipmentHeader.PlaceOfLoading,
                  Enabled = Domain.EnumCommon.Enabled.Enable
                });
                if (picklocationList.Count == 0)
                {
                  result = false;
                  return resultModel.Failed("出库单创建：外部订单：" + model.ShipmentHeader.ExternShipmentKey + "，拣货站点：" + model.ShipmentHeader.PlaceOfLoading + "，找不到输送组、层");
                }
              }
              else
              {
                if (!string.IsNullOrEmpty(model.ShipmentHeader.PlaceOfDischarge))//未指定拣货站点,有卸货站点（拣货组）
                {

                  IList<LocationEntity> picklocations = await _locationRepository.QueryAll(new LocationQueryModel
                  {
                    Grid = model.ShipmentHeader.PlaceOfDischarge,//卸货站点（拣货组）
                    Enabled = Domain.EnumCommon.Enabled.Enable
                  });
                  picklocationList = picklocations.Where(
                    t => t.ExAreaType == AreaType.出入区 &&
                    (t.LocationType == LocationType.输送入口 || t.LocationType == LocationType.输送出口)).ToList();
                  if (picklocationList.Count == 0)
                  {
                    result = false;
                    return resultModel.Failed("出库单创建：外部订单：" + model.ShipmentHeader.ExternShipmentKey + "，卸货站点：" + model.ShipmentHeader.PlaceOfDischarge + "，找不到同组的输送站点");
                  }
                }
                else
                {
                  result = false;
                  return resultModel.Failed("出库单创建：外部订单：" + model.ShipmentHeader.ExternShipmentKey + "，未配置拣货站点或卸货站点(拣货组)");
                }
              }
              picklocationFirst = picklocationList.FirstOrDefault();
              //同组同层位置
              picklocationList = await _locationRepository.QueryAll(new LocationQueryModel
              {
                Layer = picklocationFirst.Layer,
                Group = picklocationFirst.Group,
                Enabled = Domain.EnumCommon.Enabled.Enable
              });
              if (picklocationList.Count == 0)
              {
                result = false;
                return resultModel.Failed("出库单创建：外部订单：" + model.ShipmentHeader.ExternShipmentKey + "，组：" + picklocationFirst.Group + "，层：" + picklocationFirst.Layer + "，找不到出库口");
              }
              //非出入区的输送口
              List<string> outPointList = picklocationList.Where(t => 
              (t.LocationType == LocationType.输送入口 || t.LocationType == LocationType.输送出口) && t.ExAreaType != AreaType.出入区).Select(t => t.StationCode).ToList();

              int outlocationarea = picklocationList.Where(t => (t.LocationType == LocationType.输送入口 || t.LocationType == LocationType.输送出口) && t.ExAreaType != AreaType.出入区).Select(t => t.AreaId).ToList().FirstOrDefault();           
              // An empty outlet list fails the order while nothing has been inserted, so an owned
              // unit of work is disposed uncommitted.
              if (outPointList.Count == 0)
              {
                result = false;
                return resultModel.Failed("出库单创建：外部订单：" + model.ShipmentHeader.ExternShipmentKey + "，组：" + picklocationFirst.Group + "，层：" + picklocationFirst.Layer + "，存储区找不到出货口");
              }

            }           

            #region 创建主从信息           

            //主表：订单批次(预约批号)，外部单号、订单类型需要前置配置检验（对接方）
            var header = _mapper.Map<ShipmentEntity>(model.ShipmentHeader);          
            //出库单号 
            header.ShipmentKey = OrderPrefix.出库单.ToInt().ToString() + IdHelper.NextId();

            // For a flat area no location was queried, and the header is built straight from the
            // mapped request.
            if (result)
              result = await _repository.AddAsync(header, uow);

            //明细表：（对接方）
            var details = _mapper.Map<IEnumerable<ShipmentDetailEntity>>(model.ShipmentHeader.Details).ToList();

            for (int i = 0; i < model.ShipmentHeader.Details.Count; i++)
            {
              details[i].ParentId = header.Id;
              details[i].ShipmentKey = header.ShipmentKey;
              details[i].ShipmentLine = (short)(i + 1);
            }

            if (details.Any())
            {
              // Details are inserted one by one. After the first failed insert result stays false,
              // and the loop still visits the remaining details but skips their inserts.
              foreach (var detail in details)
              {
                if (result)
                  result = await _detailrepository.AddAsync(detail, uow);
              }
            }
            //生成事物日志
            await _utils.TransmitLog("Shipment", BusinessType.Create.ToString(), header.ShipmentKey, header.Id, header.WhseId, header.AreaId, details[0].Lpn);
            #endregion

            if (!hasTran)
            {
              // An owned unit of work is committed only if the header and every detail insert
              // succeeded.
              if (result)
                uow.Commit();
            }
            
            var config = _configProvider.Get<WmsConfig>();
            var tacticsList = _utils.ResolveTactics(header.Tactics);
            // Unlike CreateBackup, the config check here looks for an enabled T3011 entry under
            // the creation step (出库单创建) rather than the allocation step.
            var autoAllocate = tacticsList.Exists(m => m.Equals(WorkflowTactics.T3011出库单创建自动分配)) || (config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.出库单创建 && (int)m.StepTactics == WorkflowTactics.T3011出库单创建自动分配.ToValue().ToInt() && m.Enabled == Enabled.Enable));
            if (!hasTran && result && autoAllocate)
            {
              var stdallocate = await STDAllocate(new ShipmnetAllocateModel { ShipmentId = header.Id, SourceOrderType = model.ShipmentHeader.SourceOrderType }, null);
              if (!stdallocate.Successful)
              {
                // The allocation failure is also written to the message log with the shipment key
                // and id. Header and details were already committed above, so only the allocation
                // is reported as failed.
                await _messageLogger.MessageLog("出库单创建执行异常=>" + stdallocate.Msg, MethodBase.GetCurrentMethod(), header.ShipmentKey, header.Id.ToString(), null);
                return resultModel.Failed("出库单创建执行异常=>" + stdallocate.Msg);
              }
            }
            
            // The returned DTO is mapped from the entities after they are stored, so it carries
            // the generated ShipmentKey, the line numbers and the parent ids.
            shipmentCreateDto.ShipmentHeader = _mapper.Map<ShipmentDto>(header);
            shipmentCreateDto.ShipmentHeader.Details = _mapper.Map<IEnumerable<ShipmentDetailDto>>(details).ToList();            
            return resultModel.Success(shipmentCreateDto, "success");
          }
          catch (Exception ex)
          {
            result = false;
            // Exceptions from the area lookup, queries, inserts or allocation all end here as a
            // failed result with the full exception text.
            return resultModel.Failed("出库单创建执行异常=>" + ex.ToString());
          }
          finally
          {
            // Only a unit of work opened by this method is disposed; one passed in by a caller is
            // left for that caller.
            if (!hasTran)
            {
              uow.Dispose();
            }
          }
        }
    }
}
