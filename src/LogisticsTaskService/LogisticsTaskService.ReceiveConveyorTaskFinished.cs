/*
 * Handles a conveyor's report that a logistics task has finished. It loads the conveyor task,
 * returns early if the task is already closed, and checks that both its source and target
 * locations exist and are enabled. It then branches on the task type. Inbound turns palletize
 * records into inventory and inventory detail, outbound moves picked inventory to the target
 * location, and any other type only moves the container. Every branch frees the source location
 * and occupies the target before the task is marked finished. The method either joins a caller's
 * unit of work or opens its own, and commits and disposes only the one it opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core.Extensions;
using SysaTro.Lib.Data.Core.MapperExtensions;
using SysaTro.Lib.Mapper.AutoMapper.Extensions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.WaveService;
using SysaTro.Module.Wms.Domain.Abstractions.Services;
using SysaTro.Module.Wms.Domain.BarcodeInfo;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using SysaTro.Module.Wms.Domain.InventoryDetail;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Application.LogisticsTaskService.Dto;
using SysaTro.Module.Wms.Domain.LogisticsTask.Query;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.PalletizeDetail;
using SysaTro.Module.Wms.Domain.Picking.Models;
using SysaTro.Module.Wms.Domain.Picking;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Lib.Utils.Core.Models;
using SysaTro.Module.Wms.Domain.Picking.Dto;
using SysaTro.Module.Wms.Infrastructure;
using Microsoft.Extensions.Logging;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        /// <summary>
        /// The task is looked up by model.refTaskId parsed to a long, while model.taskId is only
        /// passed to the message log. Each data problem returns a Failed result rather than
        /// throwing. When a caller passes uow, all writes join it and the caller decides whether to
        /// commit.
        /// </summary>
        public async Task<IResultModel> ReceiveConveyorTaskFinished(ConveyorStatusModel model, IUnitOfWork uow = null)
        {
            // isValidate records who owns the unit of work: true means the caller does, false
            // means this method opened it and must commit and dispose it itself.
            bool isValidate = true;
            // result starts true and is never cleared on the success path, so an owned unit of
            // work is committed whenever execution reaches the end of the try block.
            bool result = true;

            if (uow == null)
            {
                uow = _dbContext.NewUnitOfWork();
                isValidate = false;
            }
            // Holds the row count from each bulk update below; a count of zero is treated as
            // "record not found" and ends the method with a Failed result.
            int affectedNum = 0;
            // New inventory rows are gathered here during the palletize loop and inserted with one
            // AddAsync after it.
            var inventoriesList = new List<InventoryEntity>();
            try
            {
                //检查任务信息
                var logisticsTaskEntity = await _repository.Find(m => m.Id == model.refTaskId.ToLong() && m.LogisticsDevice == LogisticsDevice.输送线).FirstAsync();
                // A null task means no record has that id with the conveyor device type, so
                // nothing is changed and the failure is both logged and returned.
                if (logisticsTaskEntity == null)
                {
                    // Every failure path logs the same heading plus the device's taskId and
                    // refTaskId before returning the same text, so log entries can be matched to
                    // the report that caused them.
                    await _messageLogger.MessageLog("STD03--输送线任务上报接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId,
                        $"检查任务信息异常=>任务ID【{model.refTaskId}】对应的输送线任务不存在");
                    return ResultModel.Failed($"检查任务信息异常=>任务ID【{model.refTaskId}】对应的输送线任务不存在");
                }

                //如果物流状态是已完成或已取消，直接返回成功
                if (logisticsTaskEntity.LogisticsStatus == LogisticsStatus.已完成 || logisticsTaskEntity.LogisticsStatus == LogisticsStatus.已下架 || logisticsTaskEntity.LogisticsStatus == LogisticsStatus.已取消 || logisticsTaskEntity.LogisticsStatus == LogisticsStatus.已上架)
                {
                    // Finished, off-shelf, cancelled and shelved tasks count as closed, so a
                    // repeated report for them returns success and changes nothing.
                    return ResultModel.Success("任务已结案");
                }

                //检查站点信息
                var locationFrom = await _repositoryLocation.Find(m => m.Id == logisticsTaskEntity.LocFrom && m.Enabled == YesOrNo.Yes).FirstAsync();
                // The source location must still be enabled, because the branches below clear it
                // with an update that is filtered on Enabled as well.
                if (locationFrom == null)
                {
                    await _messageLogger.MessageLog("STD03--输送线任务上报接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId,
                        $"检查站点信息异常=>起始站点ID【{logisticsTaskEntity.LocFrom}】找不到有效站点数据");
                    return ResultModel.Failed($"检查站点信息异常=>起始站点ID【{logisticsTaskEntity.LocFrom}】找不到有效站点数据");
                }
                var locationTo = await _repositoryLocation.Find(m => m.Id == logisticsTaskEntity.LocTo && m.Enabled == YesOrNo.Yes).FirstAsync();
                // The target location is checked the same way; its ZoneId, Id and LocationType are
                // copied onto new inbound inventory.
                if (locationTo == null)
                {
                    await _messageLogger.MessageLog("STD03--输送线任务上报接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId,
                        $"检查站点信息异常=>目标站点ID【{logisticsTaskEntity.LocTo}】找不到有效站点数据");
                    return ResultModel.Failed($"检查站点信息异常=>目标站点ID【{logisticsTaskEntity.LocTo}】找不到有效站点数据");
                }

                var config = _configProvider.Get<WmsConfig>();
                
                // Inbound and outbound have their own handling; every other type falls to default
                // and only moves the container between the two locations.
                switch (logisticsTaskEntity.LogisticsType)
                {
                    case LogisticsType.入库:
                        if (logisticsTaskEntity.LogisticsStatus == LogisticsStatus.已完成)
                        {
                            break;
                        }

                        //处理入库
                        //获取组盘数据
                        var palletizes = await _repositoryPalletize.Find(m => m.Lpn == logisticsTaskEntity.Lpn && m.ReceiptKey == logisticsTaskEntity.SourceOrder && m.QuestFlag == QuestFlag.Yes && m.StorageFlag == StorageFlag.No && m.Enabled == Enabled.Yes).ToListAsync();
                        // Only palletize records on this container for this receipt that are
                        // requested, not yet stored and enabled are processed; with none, the
                        // method fails before any write.
                        if (palletizes.Count == 0)
                        {
                            await _messageLogger.MessageLog("STD03--输送线任务上报接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId,
                                $"检查组盘信息异常=>入库单号【{logisticsTaskEntity.SourceOrder}】，容器号【{logisticsTaskEntity.Lpn}】，无已请求未上架的组盘任务");
                            return ResultModel.Failed($"检查组盘信息异常=>入库单号【{logisticsTaskEntity.SourceOrder}】，容器号【{logisticsTaskEntity.Lpn}】，无已请求未上架的组盘任务");
                        }
                        

                        //处理上架
                        //1. 库存拆分，对组盘不同SKU生成独立的库存
                        //2. 储位占用
                        //3. 载具、站点占用
                        //4. 组盘、组盘明细数据更新
                        //5. 条码更新

                        //生成入库批次
                        var receiptLot = $"{OrderPrefix.入库.ToInt()}{IdHelper.NextId()}";
                        // The mapped list is index-aligned with palletizes, so inventories[i]
                        // belongs to palletizes[i] throughout the loop.
                        var inventories = _mapper.Map<IList<InventoryEntity>>(palletizes);
                        for (var i = 0; i < palletizes.Count; i++)
                        {
                            //判断库存上有没有该组盘生成的库存，没有就生成库存
                            var inv = _repositoryInventory.Find(t => t.SourceOrder == palletizes[i].PalletizeKey).First();
                            // An inventory whose SourceOrder equals the palletize key means this
                            // palletize was already turned into stock, so it is skipped and a
                            // repeated report adds no duplicate inventory.
                            if (inv == null)
                                {
                                //库存
                                inventories[i].ZoneId = locationTo.ZoneId;
                                inventories[i].LocId = locationTo.Id;
                                inventories[i].LocationType = locationTo.LocationType;
                                // Each new inventory gets its own lot, while all of them share the
                                // one receipt lot made above. For example, two palletizes on one
                                // container give two lots under one receipt lot.
                                inventories[i].Lot = $"{OrderPrefix.批次.ToInt()}{IdHelper.NextId()}";
                                inventories[i].ReceiptLot = receiptLot;
                                inventoriesList.Add(inventories[i]);
                                
                                //组盘明细
                                palletizes[i].ReceiptLot = receiptLot;
                                // The palletize record gets the receipt lot inside the same unit
                                // of work, linking it to the inventory created from it.
                                await _repositoryPalletize.UpdateAsync(palletizes[i], uow);

                                //载具
                                logisticsTaskEntity.ReceiptLot = receiptLot;

                                //批次库存明细添加
                                var pzDetail = await _palletizedetailrepository.Find(m => m.ParentId == palletizes[i].Id && m.Enabled == Enabled.Yes).ToListAsync();
                                // Detail lines of this palletize become inventory detail lines;
                                // with no detail lines the inventory is still created, just
                                // without details.
                                var pzDetaillist = pzDetail;
                                if (pzDetaillist.Count > 0)
                                {
                                    IList<InventoryDetailEntity> InvDList = _mapper.Map<IList<InventoryDetailEntity>>(pzDetaillist);
                                    //库存明细排序从
                                    for (int k = 0; k < InvDList.Count; k++)
                                    {
                                        // Lines are numbered from 1 in list order, and each is
                                        // tied to its parent inventory through the lot. Three
                                        // details give line numbers 1, 2 and 3, all carrying
                                        // inventories[i].Lot.
                                        InvDList[k].SourceOrderLine = k + 1;
                                        InvDList[k].InventoryLot = inventories[i].Lot;
                                    }
                                    // Details are inserted once per palletize inside the loop,
                                    // while the parent inventories are inserted together after it.
                                    await _inventoryDetailRepository.AddAsync(InvDList.ToList(), uow);
                                }
                            }

                        }
                        // The insert is skipped when every palletize already had inventory, so a
                        // fully repeated inbound report adds no rows.
                        if (inventoriesList.Count > 0) { await _repositoryInventory.AddAsync(inventoriesList, uow); }
                        

                        //储位
                        affectedNum = await _repositoryLocation.Find(m => m.Id == locationFrom.Id && m.Enabled == YesOrNo.Yes).UseUow(uow).UpdateWithAffectedNumAsync(u => new LocationEntity
                        {
                            Lpn = "",
                            Sku = "",
                            TakeUpType = TakeUpType.No,
                            IsEmpty = YesOrNo.Yes
                        });

                        // Zero rows means the source location was no longer found as enabled; this
                        // and later failures return without committing, and an owned unit of work
                        // is only disposed.
                        if (affectedNum == 0)
                        {
                            await _messageLogger.MessageLog("STD03--输送线任务上报接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId,
                                $"更新储位占用失败，未找到储位数据，储位ID【{locationFrom.Id}】");
                            return ResultModel.Failed($"更新储位占用失败，未找到储位数据，储位ID【{locationFrom.Id}】");
                        }

                        // The target location records the container and the SKU of the first
                        // palletize only, so a pallet carrying two SKUs shows just the first one
                        // here.
                        affectedNum = await _repositoryLocation.Find(m => m.Id == locationTo.Id && m.Enabled == YesOrNo.Yes).UseUow(uow).UpdateWithAffectedNumAsync(u => new LocationEntity
                        {
                            Lpn = logisticsTaskEntity.Lpn,
                            Sku = palletizes[0].Sku,
                            TakeUpType = TakeUpType.Yes,
                            IsEmpty = YesOrNo.No
                        });

                        if (affectedNum == 0)
                        {
                            await _messageLogger.MessageLog("STD03--输送线任务上报接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId,
                                $"更新储位占用失败，未找到储位数据，储位ID【{locationTo.Id}】");
                            return ResultModel.Failed($"更新储位占用失败，未找到储位数据，储位ID【{locationTo.Id}】");
                        }

                        //条码
                        var barcode = await _barcodeInfoRepository.Find(m => m.Lpn == logisticsTaskEntity.Lpn).FirstAsync();
                        // The container barcode is created if missing, otherwise updated in place;
                        // either way it ends up valid, not empty, and linked to the task's
                        // container type and source order.
                        if (barcode == null)
                        {
                            await _barcodeInfoRepository.AddAsync(new BarcodeInfoEntity
                            {
                                Lpn = logisticsTaskEntity.Lpn,
                                Status = BarcodeStatus.有效,
                                IsEmpty = YesOrNo.No,
                                ContainerType = logisticsTaskEntity.ContainerType,
                                SourceOrder = logisticsTaskEntity.SourceOrder,
                                Enabled = Enabled.Yes,
                            }, uow);
                        }
                        else
                        {
                            barcode.Status = BarcodeStatus.有效;
                            barcode.IsEmpty = YesOrNo.No;
                            barcode.ContainerType = logisticsTaskEntity.ContainerType;
                            barcode.SourceOrder = logisticsTaskEntity.SourceOrder;
                            await _barcodeInfoRepository.UpdateAsync(barcode, uow);
                        }
                        break;
                    case LogisticsType.出库:
                         // Outbound moves stock that is already allocated; it creates no
                         // inventory.
                         if (logisticsTaskEntity.LogisticsStatus == LogisticsStatus.已完成)
                        {
                            break;
                        }
                         // A task that carries a receipt lot is handled with bulk updates keyed on
                         // that lot; a task without one goes through its pickings one lot at a
                         // time.
                         if (StringExtensions.NotNull(logisticsTaskEntity.ReceiptLot))//分配库存的拣货
                         {
                             // Only pickings still in the requested state move to off-shelf, so a
                             // second pass over the same lot would update zero rows and fail.
                             affectedNum = await _pickingRepository.Find(m => m.ReceiptLot == logisticsTaskEntity.ReceiptLot && m.PickingStatus == PickingStatus.已请求).UseUow(uow).UpdateWithAffectedNumAsync(u => new PickingEntity
                            {
                                PickingStatus = PickingStatus.已下架,
                            });
                             // Fails when no requested picking has this receipt lot, so the
                             // inventory move below only runs for lots that had an open picking.
                             if (affectedNum == 0)
                             {
                                 await _messageLogger.MessageLog("STD03--输送线任务上报接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId,
                                     $"更新拣货失败，未找到拣货数据，入库批次【{logisticsTaskEntity.ReceiptLot}】，拣货状态【{PickingStatus.已请求.ToDescription()}】");
                                 return ResultModel.Failed($"更新拣货失败，未找到拣货数据，入库批次【{logisticsTaskEntity.ReceiptLot}】，拣货状态【{PickingStatus.已请求.ToDescription()}】");
                             }                         
                             
                            //库存
                             affectedNum = await _repositoryInventory.Find(m => m.ReceiptLot == logisticsTaskEntity.ReceiptLot).UseUow(uow).UpdateWithAffectedNumAsync(u => new InventoryEntity
                             {
                                 LocId = locationTo.Id,
                                 Po = logisticsTaskEntity.SourceOrder,
                             });
                             // All inventory under the receipt lot is moved to the target location
                             // and tagged with the task's source order as its Po.
                             if (affectedNum == 0)
                             {
                                 await _messageLogger.MessageLog("STD03--输送线任务上报接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId,
                                     $"更新库存失败，未找到库存数据，入库批次【{logisticsTaskEntity.ReceiptLot}】");
                                 return ResultModel.Failed($"更新库存失败，未找到库存数据，入库批次【{logisticsTaskEntity.ReceiptLot}】");
                             }
                         }
                         else
                         {
                            //查询拣货,批次库存明细
                            var pickings = await _pickingRepository.QueryAll(new PickingQueryModel
                            {
                                ShipmentKey = logisticsTaskEntity.SourceOrder,
                                Lpn = logisticsTaskEntity.Lpn,
                            });

                            // With no pickings for this shipment and container, no inventory
                            // changes, yet the location moves and the completion below still go
                            // ahead; picking status is not changed on this path.
                            if (pickings.Count > 0)
                             {
                                 foreach (var picking in pickings)
                                 {
                                     var inventoryQuery = new InventoryQueryModel
                                     {
                                         Lot = picking.Lot,
                                         Lpn = picking.Lpn,
                                     };
                                     // Inventory is matched on the picking's lot and container
                                     // together, so only stock of that lot on this container is
                                     // moved.
                                     var queriedInventories = await _repositoryInventory.QueryAll(inventoryQuery);
                                     var listQueryLotLpn = queriedInventories;
                                     //对库存写货位，然后写Order单据号
                                     if (listQueryLotLpn.Count > 0)
                                     {
                                         // Distinct drops repeated entries before each one is
                                         // updated on its own within the unit of work.
                                         listQueryLotLpn = listQueryLotLpn.Distinct().ToList();
                                         foreach (var inv in listQueryLotLpn)
                                         {
                                             inv.LocId = locationTo.Id;
                                             inv.Po = logisticsTaskEntity.SourceOrder;
                                             await _repositoryInventory.UpdateAsync(inv, uow);
                                         }
                                     }
                                 }
                             }
                         }

                        //储位
                        affectedNum = await _repositoryLocation.Find(m => m.Id == locationFrom.Id && m.Enabled == YesOrNo.Yes).UseUow(uow).UpdateWithAffectedNumAsync(u => new LocationEntity
                        {
                            Lpn = "",
                            Sku = "",
                            TakeUpType = TakeUpType.No,
                            IsEmpty = YesOrNo.Yes
                        });

                         // The source location is cleared exactly as in the inbound branch, with
                         // the same zero-row failure.
                         if (affectedNum == 0)
                         {
                             await _messageLogger.MessageLog("STD03--输送线任务上报接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId,
                                 $"更新储位占用异常，未找到储位数据，储位ID【{locationFrom.Id}】");
                             return ResultModel.Failed($"更新储位占用异常，未找到储位数据，储位ID【{locationFrom.Id}】");
                         }

                         // Unlike inbound, the target is occupied by container only: Sku is blank
                         // and TakeUpType is Lpn.
                         affectedNum = await _repositoryLocation.Find(m => m.Id == locationTo.Id && m.Enabled == YesOrNo.Yes).UseUow(uow).UpdateWithAffectedNumAsync(u => new LocationEntity
                         {
                             Lpn = logisticsTaskEntity.Lpn,
                             Sku = "",
                             TakeUpType = TakeUpType.Lpn,
                             IsEmpty = YesOrNo.No
                         });

                         if (affectedNum == 0)
                         {
                             await _messageLogger.MessageLog("STD03--输送线任务上报接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId,
                                 $"更新储位占用异常，未找到储位数据，储位ID【{locationTo.Id}】");
                             return ResultModel.Failed($"更新储位占用异常，未找到储位数据，储位ID【{locationTo.Id}】");
                         }

                         // Only the outbound branch writes this transfer log, keyed by source
                         // order, task id, warehouse, area, container and receipt lot, inside the
                         // same unit of work.
                         await _utils.TransmitLog("LogisticsTask", "OutConveyorTaskFinished", logisticsTaskEntity.SourceOrder, logisticsTaskEntity.Id, logisticsTaskEntity.WhseId, logisticsTaskEntity.AreaId, logisticsTaskEntity.Lpn, logisticsTaskEntity.ReceiptLot, "", uow);
                        break;
                    default:
                        // Every type other than inbound and outbound lands here.
                        if (logisticsTaskEntity.LogisticsStatus == LogisticsStatus.已完成)
                        {
                            break;
                        }

                        //处理搬运
                        //储位
                        affectedNum = await _repositoryLocation.Find(m => m.Id == locationFrom.Id && m.Enabled == YesOrNo.Yes).UseUow(uow).UpdateWithAffectedNumAsync(u => new LocationEntity
                        {
                            Lpn = "",
                            Sku = "",
                            TakeUpType = TakeUpType.No,
                            IsEmpty = YesOrNo.Yes
                        });

                        if (affectedNum == 0)
                        {
                            await _messageLogger.MessageLog("STD03--输送线任务上报接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId,
                                $"更新储位占用失败，未找到储位数据，储位ID【{locationFrom.Id}】");
                            return ResultModel.Failed($"更新储位占用失败，未找到储位数据，储位ID【{locationFrom.Id}】");
                        }

                        // The target location is occupied by container only, the same as in the
                        // outbound branch.
                        affectedNum = await _repositoryLocation.Find(m => m.Id == locationTo.Id && m.Enabled == YesOrNo.Yes).UseUow(uow).UpdateWithAffectedNumAsync(u => new LocationEntity
                        {
                            Lpn = logisticsTaskEntity.Lpn,
                            Sku = "",
                            TakeUpType = TakeUpType.Lpn,
                            IsEmpty = YesOrNo.No
                        });

                        if (affectedNum == 0)
                        {
                            await _messageLogger.MessageLog("STD03--输送线任务上报接口执行异常=>", MethodBase.GetCurrentMethod(), model.taskId, model.refTaskId,
                                $"更新储位占用失败，未找到储位数据，储位ID【{locationTo.Id}】");
                            return ResultModel.Failed($"更新储位占用失败，未找到储位数据，储位ID【{locationTo.Id}】");
                        }

                        break;
                }

                //修改为已完成状态
                logisticsTaskEntity.LogisticsStatus = LogisticsStatus.已完成;
                // FinishTime uses the server's local clock.
                logisticsTaskEntity.FinishTime = DateTime.Now;

                await _repository.UpdateAsync(logisticsTaskEntity, uow);

                // Only a unit of work opened here is committed; with a caller's unit of work, the
                // writes stay pending for the caller.
                if (!isValidate && result)
                    uow.Commit();

                return ResultModel.Result(result);
            }
            catch (Exception ex)
            {
                // An exception from any query or update ends here, after any commit that has run,
                // and is returned as Failed with the full exception text instead of being
                // rethrown.
                result = false;
                return ResultModel.Failed($"输送线任务上报执行异常=>" + ex);
            }
            finally
            {
                // Runs on every exit, including early Failed returns and exceptions, and disposes
                // only a unit of work this method opened, never the caller's.
                if (!isValidate)
                    uow.Dispose();
            }
        }
    }
}
