/*
 * Turns one container arriving on a conveyor into a system-generated inbound receipt and also
 * holds helpers for the wider task service. CreateReceipt asks the location service for an empty
 * slot, then inside one unit of work writes a receipt header, a single detail line, and a
 * palletize record pointing at that slot. It then marks the slot occupied, creates or refreshes
 * the container's barcode record, logs the step, and commits. QueryBindingTask posts the conveyor
 * model as JSON to a configured endpoint and reads the reply's code. GetAvailableSpecialZone and
 * GetSpecialZoneList pick zone ids from special-flag locations.
 */
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Lib.Utils.Core.Extensions;
using SysaTro.Lib.Utils.Core.Helpers;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Transactions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Domain;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.ReceiptDetail;
using SysaTro.Module.Wms.Domain.BarcodeInfo;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.MessageBackup.Models;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using System.Net;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json.Linq;
using SysaTro.Lib.OSS.Abstractions;
using SysaTro.Lib.Utils.Core;
using SysaTro.Module.Wms.Domain.SpecialStorage;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        public async Task<IResultModel> CreateReceipt(SkuMasterDataEntity skuMaster,ZoneEntity zoneEntiy,Domain.Wcs.Models.ConveyorModel wcsModel)
        {
            try
            {
                // Every repository write below takes this unit of work; nothing is committed until
                // the Commit call at the end of the block.
                using (var uow = _dbContext.NewUnitOfWork())
                {
                    var query = new SysaTro.Module.Wms.Domain.Location.Models.LocationQueryModel
                    {
                        ZoneId = zoneEntiy.Id,
                        Lane = zoneEntiy.Lane,
                        Sku = skuMaster.Sku,
                        SkuGroup = skuMaster.SkuGroup,
                        ProductGroup = skuMaster.ProductGroup,
                        AllowConsolidation = skuMaster.AllowConsolidation,
                        Special = skuMaster.Special
                    };
                    var _emptyPlace = await _locationService.GetEmptyLocation(query);
                    LocationEntity emptyLocation;
                    // Two failure paths exist: the service itself reports failure and its message
                    // is passed on, or it succeeds but returns no location, which the null check
                    // below reports with the zone and lane.
                    if (_emptyPlace.Successful)
                    {
                        emptyLocation = _emptyPlace.Data;
                    }
                    else
                    {
                        return ResultModel.Failed(_emptyPlace.Msg);
                    }

                    if (emptyLocation == null)
                    {
                        return ResultModel.Failed("目标储区ID："+ zoneEntiy.Id + "，目标巷道："+ zoneEntiy.Lane + "，没有可使用储位");
                    }
                    // One id feeds both ReceiptKey and ExternReceiptKey, so the two keys differ
                    // only in the prefix; each prefix is an enum's integer value concatenated as
                    // text in front of the id.
                    string nextkey = IdHelper.NextId().ToString();
                    //判断条件后，创建入库单
                    var receiptEntity = new ReceiptEntity
                    {
                        WhseId = zoneEntiy.WhseId,
                        AreaId = zoneEntiy.AreaId,
                        ReceiptKey = OrderPrefix.RC.ToInt() + nextkey,
                        ExternReceiptKey = OrderPrefix.ER.ToInt() + nextkey,
                        ReceiptDate = DateTime.Now,
                        MakerName = "System",
                        ReceiptType = "10",
                        Priority = 1,
                        PlaceOfLoading = wcsModel.StartPoint,
                        ReceiptStatus = ReceiptStatus.Pending,
                        ExpectedReceiptDate = DateTimeHelper.DefaultTime,
                        QcType = QcType.Artificial,
                        Enabled = Enabled.Valid,
                        Executer = "WMS",
                        MessageBackupId = 0
                    };
                    // The header is added before the detail because the detail copies its Id and
                    // ReceiptKey.
                    await _receiptRepository.AddAsync(receiptEntity, uow);

                    //判断条件后，创建入库单明细
                    string skuName = skuMaster.SkuName;
                    // Exactly one line per container: expected and received quantity are both 1.
                    // Lottable03 joins receipt key and container code with a hyphen, so it is
                    // unique per receipt and container.
                    var receiptDetail = new ReceiptDetailEntity
                    {
                        ParentId = receiptEntity.Id,
                        ReceiptKey = receiptEntity.ReceiptKey,
                        ReceiptLine = 1,
                        Sku = skuMaster.Sku,
                        SkuName = skuName,
                        ReceiptDetailStatus = ReceiptDetailStatus.Pending,
                        ReceivedDate = DateTimeHelper.DefaultTime,
                        QtyExpected = 1,
                        QtyReceived = 1,
                        PackKey = "1-1-1-1",
                        ContainerType = wcsModel.ContainerType,
                        Lpn = wcsModel.ContainerCode,
                        ToLoc = 0,
                        Grossweight = 0,
                        Netweight = 0,
                        UnitPrice = 0,
                        TaxRate = 0,
                        MessageDetailId = 0,
                        Enabled = Enabled.Valid,
                        Lottable01 = DateTime.Now,
                        Lottable02 = DateTimeHelper.DefaultTime,
                        Lottable03 = receiptEntity.ReceiptKey+ "-" + wcsModel.ContainerCode,
                        Lottable04 = wcsModel.ContainerCode
                    };
                    await _receiptDetailRepository.AddAsync(receiptDetail, uow);

                    // The palletize record takes a fresh id for its own key, links to the detail
                    // through ParentId, and carries the target lane, zone and location from the
                    // slot found above, plus the conveyor task id in Remarks.
                    var palletize = new PalletizeEntity
                    {
                        WhseId = zoneEntiy.WhseId,
                        AreaId = zoneEntiy.AreaId,
                        PalletizeKey = OrderPrefix.PK.ToInt() + IdHelper.NextId().ToString(),
                        ReceiptKey = receiptEntity.ReceiptKey,
                        ParentEntity = "",
                        ParentId = receiptDetail.Id,
                        Lpn = wcsModel.ContainerCode,
                        PackKey = "1-1-1-1",
                        ContainerType = wcsModel.ContainerType,
                        ConditionCode = QcFlag.Validated,
                        Sku = skuMaster.Sku,
                        Qty = 1,
                        CrossFlag = YesOrNo.No,
                        CrossTime = DateTimeHelper.DefaultTime,
                        QuestFlag = YesOrNo.No,
                        QuestTime = DateTimeHelper.DefaultTime,
                        LocOfLoading = wcsModel.StartPoint,
                        LocOfDischarge = "",
                        LocOfDelivery = "",
                        StorageFlag = YesOrNo.No,
                        StorageTime = DateTimeHelper.DefaultTime,
                        ToLane = emptyLocation.Lane,
                        ToZone = emptyLocation.ZoneId,
                        ToLoc = emptyLocation.Id,
                        Enabled = Enabled.Valid,
                        Remarks = wcsModel.taskId,
                        Executer = "WMS",
                        Lottable01 = DateTime.Now,
                        Lottable02 = DateTimeHelper.DefaultTime,
                        Lottable03 = receiptEntity.ReceiptKey + "-" + wcsModel.ContainerCode,
                        Lottable04 = wcsModel.ContainerCode
                    };
                    await _repositoryPalletize.AddAsync(palletize, uow);

                    //空储位变占有
                    emptyLocation.Lpn = wcsModel.ContainerCode;
                    // Writing the container and SKU onto the slot and flagging it occupied stops
                    // the next GetEmptyLocation call from handing out the same slot.
                    emptyLocation.Sku = skuMaster.Sku;
                    emptyLocation.IsEmpty = YesOrNo.No;
                    emptyLocation.TakeUpType = TakeUpType.Occupied;
                    await _repositoryLocation.UpdateAsync(emptyLocation, uow);

                    //条码
                    var barcodeInfoEntitys = await _barcodeInfoRepository.Find(m=>m.Lpn == wcsModel.ContainerCode,true).ToListAsync();
                    // Only the first record with this container code is used; any further matches
                    // are left as they are.
                    var barcodeInfoEntity = barcodeInfoEntitys.FirstOrDefault();
                    // With no barcode record yet, a new one is created in the Putaway state;
                    // otherwise the existing one is switched to Putaway and pointed at this
                    // receipt.
                    if (barcodeInfoEntity == null)
                    {
                        await _barcodeInfoRepository.AddAsync(new BarcodeInfoEntity
                        {
                            Lpn = wcsModel.ContainerCode,
                            Status = BarcodeStatus.Putaway,
                            IsEmpty = YesOrNo.No,
                            ContainerType = wcsModel.ContainerType,
                            SourceOrder = receiptEntity.ReceiptKey,
                            Enabled = Enabled.Valid
                        });
                    }
                    else
                    {
                        barcodeInfoEntity.Status = BarcodeStatus.Putaway;
                        barcodeInfoEntity.IsEmpty = YesOrNo.No;
                        barcodeInfoEntity.ContainerType = wcsModel.ContainerType;
                        barcodeInfoEntity.SourceOrder = receiptEntity.ReceiptKey;
                        await _barcodeInfoRepository.UpdateAsync(barcodeInfoEntity,uow);
                    }

                    //事务日志记录
                    await _utils.TransmitLog("Palletize","Create",palletize.PalletizeKey, palletize.Id,zoneEntiy.WhseId,zoneEntiy.AreaId,palletize.Lpn,"","", uow);

                    // Reached only when every step above finished; any exception skips it and
                    // lands in the catch.
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                // The message carries ex.ToString(), so the caller sees the full exception text
                // including its stack trace.
                return ResultModel.Failed("创建叠盘入库系统收货表单方法异常：" + ex?.ToString());
            }
            // Success carries no data; the new keys are not returned.
            return ResultModel.Success();
        }

        private IResultModel QueryBindingTask(ConveyorModel model)
        {
            string url;
            // The target URL comes from the interface configuration entry named by this key; a
            // missing entry returns that lookup's message as the failure.
            var _url = _utils.GetInterfaceConfigurationUrl("上位组盘");
            if (_url.Successful)
            {
                url = _url.Data;
            }
            else
            {
                return ResultModel.Failed(_url.Msg);
            }
            // The whole conveyor model is serialized with Newtonsoft.Json and sent as the request
            // body.
            var reqParam = Newtonsoft.Json.JsonConvert.SerializeObject(model);

            HttpItemModel httpModel = new HttpItemModel
            {
                URL = url,
                Encoding = Encoding.UTF8,
                PostEncoding = Encoding.UTF8,
                Method = "post",
                ContentType = "application/json",
                /// Body参数
                Postdata = reqParam,
                Timeout = 30000

            };
            var httpHelper = new HttpHelper();
            // The call is synchronous and waits up to 30000 ms as set in Timeout.
            var httpResultModel = httpHelper.HttpPost(httpModel);
            if (httpResultModel.StatusCode == HttpStatusCode.OK)
            {
                var content = httpResultModel.Html;
                // JObject.Parse throws on a body that is not JSON; this method has no catch, so
                // such an exception reaches the caller.
                JObject jsonObject = JObject.Parse(content);
                var code = jsonObject["code"].ToString();
                var msg = jsonObject["msg"].ToString();
                // Only a code whose text is "1" counts as success; any other code returns a
                // failure carrying the reply's msg.
                if (code == "1")
                {
                    return ResultModel.Success();
                }
                else
                {
                    return ResultModel.Failed("上位组盘信息查询异常：" + msg);
                }
            }
            else
            {
                // On any status other than 200 the raw response body is put in the failure
                // message.
                return ResultModel.Failed("上位组盘信息查询异常：" + httpResultModel.Html);
            }
        }

        /// <summary>
        /// Returns zone ids that still have room for one more pallet on top of a reserved count,
        /// per special flag.
        /// </summary>
        private List<int> GetAvailableSpecialZone()
        {
            List<int> listZoneId = new List<int>();//可放入储区集合
            // Distinct works on the pair of flag and reserved quantity, so one flag listed with
            // two different ReservedQty values is checked twice.
            var zones = _specialStorageRepository.Find(m => (int)m.Enabled == 1).ToList().Select(t => new { t.SpecialFlag, t.ReservedQty }).Distinct();
            foreach (var item in zones)
            {
                //总库位(有序的)
                var locations = _repositoryLocation.Find(m =>m.SpecialFlag == item.SpecialFlag && (int)m.Enabled == 1 && m.Lpn == "" && (int)m.TakeUpType==1 && (int)m.LocationType== 1).ToList();//特殊储区储位
                // Counts locations with this flag that are enabled, have an empty Lpn, take-up
                // type 1 and location type 1.
                int countTotalLocaiton = locations.Count();
                //占用的库位【已经使用的（可能已经放入货物的）库位+目前进来的的栈板】
                int countUsedLocaiton = _repositoryPalletize.Find(m => m.SpecialFlag == item.SpecialFlag && m.ToLane > 0 && m.ToLoc>0 && (int)m.Enabled == 1).ToList().Select(t => t.Lpn).Distinct().Count();
                // Requires ReservedQty plus one spare for the incoming pallet. Example: 10
                // locations, 7 used, ReservedQty 2 gives 3 >= 3, so the zones qualify; with 8
                // used, 2 >= 3 fails.
                if (((countTotalLocaiton - countUsedLocaiton) >= (item.ReservedQty + 1)))
                {
                    // All zones holding the counted locations of this flag are added together; the
                    // same zone can come from several flags, hence the Distinct afterwards.
                    listZoneId.AddRange(locations.Select(m => m.ZoneId).Distinct());
                }
            }
            List<int> resultListZoneId = listZoneId.Distinct().ToList();
            return resultListZoneId;
        }

        private List<int> GetSpecialZoneList()
        {
            // Returns every zone that has at least one enabled location of type 1 with a non-empty
            // special flag, with no capacity check.
            List<int> listResultZoneId=_repositoryLocation.Find(m => m.SpecialFlag != "" && (int)m.Enabled == 1 && (int)m.LocationType == 1, true).ToList().Select(m=>m.ZoneId).Distinct().ToList();
            return listResultZoneId;
        }
    }
}
