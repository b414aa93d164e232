/*
 * Picks a stacker-crane zone for putaway, and holds helpers for locations and tasks used by the
 * logistics task service. GetAvailableZone sorts the request into marked, SKU-master special or
 * ordinary. It first searches zones holding empty locations with the matching special flag, and
 * falls back to zones with unflagged locations when consolidation allows it. Both searches keep
 * only zones whose (Lane, AreaId) pair is reachable from the given inbound ports, and hand the
 * final pick to GetUsableZoneInList. FindInsideEmptyLocations walks inner locations outward from a
 * reference location to collect empty slots, CancelTask posts a cancel request to a configured
 * endpoint, and the nested classes carry data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Abstractions.Enums;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.OSS.Abstractions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Domain;
using SysaTro.Module.Wms.Domain.Container;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Infrastructure;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Dapper;
using System.Text;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Lib.Data.Core;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Lib.Data.Abstractions.SqlQueryable;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Lib.Mapping;
using SysaTro.Lib.Utils.Core;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Module.Cms.Application;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Domain.SpecialStorage;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    public partial class LogisticsTaskService : ILogisticsTaskService
    {

#region 可用储位
        /// <summary>
        /// 获取可用储位
        /// </summary>
        /// <param name="skuMasterEntity"></param>
        /// <returns></returns>
        public async Task<IResultModel<ZoneEntity>> GetAvailableZone(SkuMasterDataEntity skuMasterEntity, List<LocationEntity> availablePortIn, string lpnHeight, string specialflag, bool skuAvgPutaway = false, string skuAvg = "")
        {
            // Every failure path returns r.Failed with a message, so callers only get a zone
            // through the single r.Success at the end.
            var r = new ResultModel<ZoneEntity>();
            // Decides whether the second search over ordinary locations runs; it is set by the
            // classification below or by the fallback switches when a special search comes up
            // empty.
            bool common = false;
            bool skuMasterAllowConsolidation = false;
            string specialstr = string.Empty;
            SpecialStorageEntity specialStorageEntity = null;
            // Starts as a fresh entity; the checks below treat Id == 0 as "no usable zone was
            // picked".
            ZoneEntity availableZone = new ZoneEntity();
            List<ZoneEntity> listZone = new List<ZoneEntity>();
           PutawayType putawayType = default;
            //获取储位组合储区
            var laneIdList = availablePortIn.Select(t => new { t.Lane, t.AreaId }).Distinct().ToList().Where(t => t.Lane > 0).ToList();

            // laneIdList holds each distinct (Lane, AreaId) pair of the inbound ports, with Lane 0
            // or less dropped after Distinct. A flag passed in by the caller outranks any special
            // marking on the SKU master record.
            if (specialflag.NotNull())
            {
                // May come back null when no enabled record carries this flag; the fallback
                // switches then refuse to widen the search to ordinary locations.
                specialStorageEntity = await _specialStorageRepository.Find(m => m.SpecialFlag == specialflag && (int)m.Enabled == (int)YesOrNo.Yes).FirstAsync();

                specialstr = specialflag;
                common = false;
                putawayType = PutawayType.打标;

            }
            else
            {
                if (skuMasterEntity == null)
                {
                    putawayType = PutawayType.普通;
                    common = true;
                    skuMasterAllowConsolidation = false;
                }
                else
                {
                    if (skuMasterEntity.Special == YesOrNo.Yes)
                    {
                        // The first of ProductGroup, SkuGroup and Sku that passes NotNull becomes
                        // the flag; e.g. empty ProductGroup and SkuGroup "G1" give "G1".
                        specialstr = skuMasterEntity.ProductGroup.NotNull() ? skuMasterEntity.ProductGroup : skuMasterEntity.SkuGroup.NotNull() ? skuMasterEntity.SkuGroup : skuMasterEntity.Sku;
                        putawayType = PutawayType.物料主数据;
                        common = false;
                        // Copied so that an empty special search can still fall back to ordinary
                        // locations for this SKU.
                        skuMasterAllowConsolidation = skuMasterEntity.AllowConsolidation == YesOrNo.Yes;


                    }
                    else
                    {
                        // Ordinary SKUs go straight to the common search; their consolidation flag
                        // later decides whether flagged locations may also be used.
                        putawayType = PutawayType.普通;
                        common = true;
                        skuMasterAllowConsolidation = skuMasterEntity.AllowConsolidation == YesOrNo.Yes;
                    }

                }
            }


            // Special search: keep enabled zones that own at least one enabled stacker-crane
            // location occupying one natural slot, with empty Lpn and SpecialFlag equal to
            // specialstr.
            if (specialstr.NotNull())
            {
                //储区关联储位上特殊存储标记相同 且 未占用的储位 且 储区物理库区为堆垛机库区 且储区 且储区关联入口包含playerId 且上层已配置

                var specialZonelist = _repositoryZone.Find(m => (int)m.Enabled == (int)YesOrNo.Yes);
                //获取特殊储位的储区
                var subQuery = _repositoryLocation.Find(m => (int)m.Enabled == (int)YesOrNo.Yes && m.LocationType == LocationType.堆垛机储位 && m.TakeUpType == TakeUpType.占一个自然位 && m.Lpn == "")
                    .Where(m => m.SpecialFlag == specialstr).Select(m => m.ZoneId);
                // The zone query is narrowed with an In operator against the ZoneId projection of
                // the location subquery.
                var specialListZones = await specialZonelist.Where(m => m.Id, QueryOperator.In, subQuery).ToListAsync();
                //获取储位组合储区
                var specialLaneIdList = specialListZones.Select(t => new { t.Lane, t.AreaId }).Distinct().ToList().Where(t => t.Lane > 0).ToList();

                //求两个list中相同的元素
                var laneList = laneIdList.Intersect(specialLaneIdList).ToList();

                listZone = new List<ZoneEntity>();
                // Anonymous types compare by value, so Intersect and Any match on both Lane and
                // AreaId; e.g. ports {(1,3),(2,3)} and zones {(2,3),(5,3)} keep only zones in lane
                // 2 of area 3.
                listZone = specialListZones.Where(x => laneList.Any(c => new { x.Lane, x.AreaId }.Equals(c))).ToList();
                // No reachable flagged zone: either fail here or set common so the ordinary search
                // below runs.
                if (listZone.Count == 0)
                {
                    //获取特殊储位错误但此时有合并存储的情况下 使用普通储位，使用合并存储则收货库存LIPNLIS是否存储异常且因为已有合并存储过 这里会判断有特殊储位存储库存
                    switch (putawayType)
                    {
                        case PutawayType.打标:
                            // For a marked request, a configured record whose AllowConsolidation
                            // is No ends the call; any other value lets the search widen.
                            if (specialStorageEntity != null)
                            {
                                //判断是否允许特殊存储标记合并存储
                                if (specialStorageEntity.AllowConsolidation == YesOrNo.No)
                                {
                                    return r.Failed($"入库单特殊存储标记：【{specialstr}】不允许合并存储，未找到特殊存储标记的可用储位");
                                }
                                common = true;
                            }
                            else
                            {//没有配置特殊存储
                                return r.Failed($"入库单特殊存储标记：【{specialstr}】未找到可用储位，且没有配置特殊存储，无法使用通用储位");
                            }
                            break;

                        case PutawayType.物料主数据:
                            // For a SKU-master special, widening depends only on the
                            // AllowConsolidation value copied from the master record.
                            if (skuMasterAllowConsolidation)
                            {
                                common = true;
                            }
                            else
                            {
                                return r.Failed($"物料主档特殊存储标记：【{specialstr}】不允许合并存储，未找到可用储位");
                            }
                            break;

                        case PutawayType.普通:
                            break;
                    }

                }

                if (listZone.Count > 0)
                {

                    if (skuAvgPutaway)
                    {
                        // Averaged putaway passes the SKU code, or skuAvg when no master record
                        // was given, so the zone pick can weigh where that SKU already sits.
                        availableZone = await GetUsableZoneInList(listZone, lpnHeight, 0, false, skuAvgPutaway, skuMasterEntity != null ? skuMasterEntity.Sku : skuAvg);
                    }
                    else
                    {
                        // Passes false as the fourth argument, while the non-averaged ordinary
                        // search passes true.
                        availableZone = await GetUsableZoneInList(listZone, lpnHeight, 0, false);
                    }

                    // Flagged zones were reachable but none was usable; the same fallback applies,
                    // except a marked request now widens only when AllowConsolidation is exactly
                    // Yes.
                    if (availableZone.Id == 0)
                    {
                        //获取内部可用特殊储位时出现与剩余库存堆垛机设备一致判断错误时  先打标储位在别的巷道会导致可用储区被损毁  而导致其剩余库存所在储区无可用储区无法进行堆垛机绑定。
                        //原因是入库单同一批次sku的上部分单位库存存到了别的可用储区，可用储区的设备被导引走时，等下一板下来时需要与批次剩余库存进行同一堆垛机判断但是却没有可用储区
                        //继而判断出先打标储位被损毁，导致剩余库存无法进行绑定堆垛机
                        switch (putawayType)
                        {
                            case PutawayType.打标:
                                //判断是否允许特殊存储标记合并存储
                                if (specialStorageEntity != null)
                                {
                                    //判断是否允许特殊存储标记合并存储
                                    if (specialStorageEntity.AllowConsolidation == YesOrNo.Yes)
                                        common = true;

                                    else
                                        return r.Failed($"入库单特殊存储标记：【{specialstr}】不允许合并存储，未找到可用储位");
                                }
                                else
                                {//没有配置特殊存储
                                    return r.Failed($"入库单特殊存储标记：【{specialstr}】未找到可用储位，且没有配置特殊存储允许合并，无法使用通用储位");
                                }
                                break;

                            case PutawayType.物料主数据:
                                if (skuMasterAllowConsolidation)
                                {
                                    common = true;
                                }
                                else
                                {
                                    return r.Failed($"物料主档特殊存储标记：【{specialstr}】不允许合并存储，未找到可用储位");
                                }
                                break;
                            case PutawayType.普通:
                                break;
                        }
                    }
                }
            }

            //判断是否找到特殊储位或者允许合并
            if (common)
            {
                //储区关联储位上特殊存储标记为空 且 未占用的储位 且 储区物理库区为堆垛机库区 且储区 且储区关联入口包含playerId 且上层已配置

                var commonZonelist = _repositoryZone.Find(m => (int)m.Enabled == (int)YesOrNo.Yes);
                //获取普通储位的储区
                var subQuery = _repositoryLocation.Find(m => (int)m.Enabled == (int)YesOrNo.Yes && m.LocationType == LocationType.堆垛机储位 && m.TakeUpType == TakeUpType.占一个自然位 && m.Lpn == "")
                    .WhereIf(
                    putawayType == PutawayType.打标,
                    m => m.SpecialFlag == "" || m.SpecialFlag == null
                )
                    .WhereIf(
                    putawayType == PutawayType.物料主数据,
                    m => m.SpecialFlag == "" || m.SpecialFlag == null
                )
                    .WhereIf(
                    putawayType == PutawayType.普通,
                    skuMasterAllowConsolidation ? (Expression<Func<LocationEntity, bool>>)(m => (int)m.Enabled == (int)YesOrNo.Yes) : m => m.SpecialFlag == "" || m.SpecialFlag == null
                ).Select(m => m.ZoneId);
                // Location filter for the common search: marked and SKU-master requests accept
                // only locations whose SpecialFlag is empty or null. Ordinary requests do the same
                // unless the SKU allows consolidation, in which case the extra predicate is just
                // Enabled, so flagged locations also qualify.
                var commonListZones = await commonZonelist.Where(m => m.Id, QueryOperator.In, subQuery).ToListAsync();

                //获取储位组合储区
                var commonLaneIdList = commonListZones.Select(t => new { t.Lane, t.AreaId }).Distinct().ToList().Where(t => t.Lane > 0).ToList();

                //求两个list中相同的元素
                var laneList = laneIdList.Intersect(commonLaneIdList).ToList();

                listZone = new List<ZoneEntity>();
                listZone = commonListZones.Where(x => laneList.Any(c => new { x.Lane, x.AreaId }.Equals(c))).ToList();
                // Unlike the special search, no fallback follows; an empty reachable set ends the
                // call.
                if (listZone.Count == 0)
                {
                    return r.Failed($"未匹配到可用储区");
                }

                if (skuAvgPutaway)
                {
                    availableZone = await GetUsableZoneInList(listZone, lpnHeight, 0, false, skuAvgPutaway, skuMasterEntity != null ? skuMasterEntity.Sku : skuAvg);
                }
                else
                {
                    availableZone = await GetUsableZoneInList(listZone, lpnHeight, 0, true);
                }

                //获取可用储区
                if (availableZone.Id == 0)
                {
                    // Id 0 after GetUsableZoneInList means the reachable zones lacked free
                    // locations, an available crane or task capacity, as the message lists.
                    return r.Failed($"未匹配到可用储区，可能入库口可到达的储区可用储位数不足，储区没有可用堆垛机设备，设备任务数已达上限");
                }
            }
            // Reached when the special search picked a zone without needing a fallback, or when
            // the common search picked one.
            return r.Success(availableZone, "success");
        }
        #endregion
        /// <summary>
        /// Returns empty locations from insideLocations, ordered from the side nearest model; an
        /// empty input gives an empty list.
        /// </summary>
        public List<LocationEntity> FindInsideEmptyLocations(LocationEntity model, IList<LocationEntity> insideLocations)
        {
            var ablesLocations = new List<LocationEntity>();
            if (insideLocations.Count > 0)
            {
                // The row range decides the walking direction: a model beyond the highest row
                // walks downward, one below the lowest row walks upward.
                int toprow = insideLocations.Select(t => t.Row).Max();
                int lowrow = insideLocations.Select(t => t.Row).Min();

                // E.g. model row 5 with inside rows 1–4 orders them 4,3,2,1 so the walk starts
                // next to the model.
                if (model.Row > toprow)
                {
                    insideLocations = insideLocations.OrderByDescending(t => t.Row).ToList();
                }
                // When model.Row lies within the range, neither sort applies and the given order
                // is walked.
                if (model.Row < lowrow)
                {
                    insideLocations = insideLocations.OrderBy(t => t.Row).ToList();
                }



                // Each slot is checked against its successor; a slot counts as empty only when Lpn
                // is exactly "" and it occupies one natural slot.
                for (int i = 0; i < insideLocations.Count; i++)
                {
                    if (i < insideLocations.Count - 1)
                    {

                        // An empty slot followed by a non-"" Lpn (null included) is the last free
                        // slot before goods, so it is added and the walk stops. E.g. 4 empty, 3
                        // empty, 2 occupied gives [4,3].
                        if (insideLocations[i].Lpn == "" && insideLocations[i].TakeUpType == TakeUpType.占一个自然位 && insideLocations[i + 1].Lpn != "")
                        {
                            //表示该位置合适，并且不能再添加了，否则为非连续
                            ablesLocations.Add(insideLocations[i]);
                            break;
                        }
                        else if (insideLocations[i].Lpn == "" && insideLocations[i].TakeUpType == TakeUpType.占一个自然位 && insideLocations[i + 1].Lpn == "")
                        {
                            // Empty with an empty successor: keep collecting further along the
                            // row.
                            ablesLocations.Add(insideLocations[i]);//可添加，长度是否满足
                            continue;
                        }
                        else
                        {
                            //格口有货
                        }
                    }
                    else
                    {
                        // The last slot has no successor, so only its own state is checked.
                        if (insideLocations[i].Lpn == "" && insideLocations[i].TakeUpType == TakeUpType.占一个自然位)
                        {
                            ablesLocations.Add(insideLocations[i]);//可添加，长度是否满足
                        }
                    }
                }


            }
            // Occupied slots in the loop are skipped rather than ending the walk, so the list can
            // hold slots from separate runs.
            return ablesLocations;
        }

        #region 取消任务
        /// <summary>
        /// 任务取消
        /// </summary>
        /// <param name="taskModel"></param>
        /// <returns></returns>
        async Task<IResultModel> CancelTask(LogisticsTaskEntity taskModel)
        {

            // Reasons are sent empty, and SendTime uses local time formatted by the current
            // culture.
            var send = new { TaskNo = taskModel.Id, CancelReason = "", Remark = "", SendTime = DateTime.Now.ToString() };
            var json = JsonConvert.SerializeObject(send);
            // The endpoint is looked up by interface name and the task's area; a lookup failure is
            // returned with its message unchanged and nothing is sent.
            var interfaceCfgUrlResult = _utils.GetInterfaceConfigurationUrl("任务取消", taskModel.AreaId);
            string Url;
            if (interfaceCfgUrlResult.Successful)
            {
                Url = interfaceCfgUrlResult.Data;
            }
            else
            {
                return ResultModel.Failed(interfaceCfgUrlResult.Msg);
            }
            // JSON body is posted as UTF-8 with a Timeout value of 5000 passed to HttpHelper.
            HttpItemModel item = new HttpItemModel()
            {
                URL = Url,
                Encoding = Encoding.UTF8,
                PostEncoding = Encoding.UTF8,
                Method = "post",
                ContentType = "application/json",
                Postdata = json,
                Timeout = 5000
            };
            HttpHelper ht = new HttpHelper();
            var result = ht.HttpPost(item);
            // Logs the URL, request body and response at debug level, including when the response
            // is null.
            _logger.LogDebug($"任务取消接口--{Url}\r\n{json}\r\n{result?.ToString()}");
            // Callers receive a failure when no response arrives; otherwise the raw response is
            // returned as the result data.
            if (result == null)
            {
                return ResultModel.Failed("任务取消接口无响应");
            }
            return ResultModel.Success(result.Html);
        }
        #endregion

        /// <summary>
        /// Pairs an outbound station number with the tasks bound for it.
        /// </summary>
        public class StoreInfo
        {
            public int OutStation { get; set; }
            public List<LogisticsTaskEntity> List { get; set; }

        }

        public class ShipmentModel
        {

            /// <summary>
            /// 出库单号  此出库单号并非真实的出库单号 而是从数据库中分类整理楼层出库单号  相同出库口出库 
            /// </summary>
            public string ShipmentKey { get; set; }
            /// <summary>
            /// 仓库Id
            /// </summary>
            public int WhseId { get; set; }

            /// <summary>
            /// 区域Id
            /// </summary>
            public int AreaId { get; set; }

            /// <summary>
            /// 拣选站编号
            /// </summary>
            public string PickStation { get; set; }

            /// <summary>
            /// 物料编码，条码
            /// </summary>
            public string Sku { get; set; }

            /// <summary>
            /// 物料名称
            /// </summary>
            public string SkuName { get; set; }

            /// <summary>
            /// 总出库数量
            /// </summary>
            public decimal Qty { get; set; }

            public ContainerType ContainerType { get; set; }
        }

        /// <summary>
        /// Identifies a location by Id together with its station code and location type.
        /// </summary>
        public class ExistenceLoc
        {
            public int Id { get; set; }
            public string StationCode { get; set; }
            public LocationType LocationType { get; set; }

        }

        /// <summary>
        /// Holds one Lpn with the palletize records that belong to it.
        /// </summary>
        public class GroupInfo
        {
            public string Lpn { get; set; }
            public List<PalletizeEntity> List { get; set; }
        }

        /// <summary>
        /// 根据LogisticsType分组的任务
        /// </summary>
        public class LogisticsTypeGroupTask
        {
            /// <summary>
            /// 任务类型
            /// </summary>
            public LogisticsType LogisticsType { get; set; }
            /// <summary>
            /// 任务集合
            /// </summary>
            public List<LogisticsTaskEntity> LogisticsTaskList { get; set; }
        }
    }
}
