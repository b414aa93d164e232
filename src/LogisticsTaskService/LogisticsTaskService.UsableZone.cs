/*
 * Picks a storage zone for putaway from a candidate list. It first refreshes each zone's available
 * location count and drops consolidation-type, disabled and full zones. It then narrows the list
 * by the height code to the allowed location categories, in the fallback order shown. It walks the
 * ranked zones until one lane has an active device with spare task capacity. Every failure path
 * returns a new empty ZoneEntity instead of null, including a missing match, a facility lookup
 * error or an exception, so callers must check the returned zone's fields.
 */
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Domain;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Facility.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Domain.Zone.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.Receipt.Models;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// 物流任务服务
    /// </summary>
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        /// <summary>
        /// 获取可用储区
        /// </summary>
        public async Task<ZoneEntity> GetUsableZoneInList(List<ZoneEntity> listZone, string height, long whseId = default(long), bool commonAllowConsolidation = false, bool skuAvgPutaway = false, string skuAvg = "")
        {
            // Returned unchanged whenever no zone qualifies, so an empty entity rather than null
            // signals "no zone".
            ZoneEntity availableZone = new ZoneEntity();
            List<ZoneEntity> availableZoneList = new List<ZoneEntity>();
            try
            {
                // Writes AvailableLocQty onto the caller's own entities, so the input list's
                // objects are changed even when no zone is chosen.
                for (var i = 0; i < listZone.Count; i++)
                {
                    // 获取储区下的库位量
                    if (skuAvgPutaway)
                    {
                        // With SKU-average putaway, the count comes from GetSkuAvgLocQty using
                        // skuAvg instead of the plain free-location count.
                        var availablelocqty = GetSkuAvgLocQty(listZone[i].Id, skuAvg);
                        listZone[i].AvailableLocQty = availablelocqty;
                    }
                    else
                    {
                        int availablelocqty = GetAvailableLocQty(listZone[i].Id);
                        listZone[i].AvailableLocQty = availablelocqty;
                    }
                }

                // 剔除储区类型是集货区的,库位量为0的储区
                listZone = listZone.Where(m => m.ZoneType != ZoneType.集货区 && m.Enabled == Enabled.有效 && m.AvailableLocQty > 0).ToList();

                // Keeps the zones not in GetSpecialZoneList plus those special zones that
                // GetAvailableSpecialZone reports as usable; the union removes zones found by both
                // filters.
                if (commonAllowConsolidation)
                {
                    List<int> availableSpecialZoneList = GetAvailableSpecialZone();
                    List<ZoneEntity> listAvailableSpecialZone = listZone.Where(x => availableSpecialZoneList.Any(z => x.Id == z)).ToList();
                    List<int> availableCommonZoneList = GetSpecialZoneList();
                    List<ZoneEntity> listAvailableCommonZone = listZone.Where(x => !availableCommonZoneList.Any(z => x.Id == z)).ToList();
                    listZone = listAvailableCommonZone.Union(listAvailableSpecialZone).ToList();
                }

                // "H" allows only 动储区, "M" tries 混储区 then 动储区, and "L" tries 高储区, then 混储区, then
                // 动储区; any other code keeps every remaining zone. Because LINQ sorting is stable,
                // the later OrderByDescending makes AvailableLocQty the main key and lane order
                // only breaks ties. For example, lane 2 with qty 5, lane 1 with qty 5 and lane 3
                // with qty 9 rank as lane 3, lane 1, lane 2.
                switch (height)
                {
                    case "H":
                        availableZoneList = listZone.Where(t => t.LocationCategory == LocationCategory.动储区).OrderBy(t => t.Lane).OrderByDescending(t => t.AvailableLocQty).ToList();
                        break;
                    case "M":
                        availableZoneList = listZone.Where(t => t.LocationCategory == LocationCategory.混储区).OrderBy(t => t.Lane).OrderByDescending(t => t.AvailableLocQty).ToList();
                        if (availableZoneList.Count == 0)
                        {
                            availableZoneList = listZone.Where(t => t.LocationCategory == LocationCategory.动储区).OrderBy(t => t.Lane).OrderByDescending(t => t.AvailableLocQty).ToList();
                            break;
                        }
                        break;
                    case "L":
                        availableZoneList = listZone.Where(t => t.LocationCategory == LocationCategory.高储区).OrderBy(t => t.Lane).OrderByDescending(t => t.AvailableLocQty).ToList();
                        if (availableZoneList.Count == 0)
                        {
                            availableZoneList = listZone.Where(t => t.LocationCategory == LocationCategory.混储区).OrderBy(t => t.Lane).OrderByDescending(t => t.AvailableLocQty).ToList();
                            if (availableZoneList.Count == 0)
                                availableZoneList = listZone.Where(t => t.LocationCategory == LocationCategory.动储区).OrderBy(t => t.Lane).OrderByDescending(t => t.AvailableLocQty).ToList();
                            break;
                        }
                        break;
                    default:
                        // This repeats conditions already applied by the earlier filter, so it
                        // keeps every remaining zone.
                        availableZoneList = listZone.Where(t => t.ZoneType != ZoneType.集货区 && t.Enabled == Enabled.有效).OrderBy(t => t.Lane).OrderByDescending(t => t.AvailableLocQty).ToList();
                        break;
                }

                if (availableZoneList.Count == 0)
                {
                    return availableZone;
                }
                else
                {
                    // Zones are tried in ranked order and the first one whose lane has a device
                    // below its task limit wins.
                    for (int i = 0; i < availableZoneList.Count; i++)
                    {
                        // 根据Id查询此通道所有上料口、下料口
                        var putawayFacilityResult = await _utils.GetFacility(availableZoneList[i].AreaId, availableZoneList[i].Lane);
                        // A failed facility lookup for any lane ends the whole search instead of
                        // moving on to the next zone.
                        if (!putawayFacilityResult.Successful)
                        {
                            await _messageLogger.MessageLog( "【GetInZone】执行异常=>", MethodBase.GetCurrentMethod(), null, null, string.Format(putawayFacilityResult.Msg));
                            return availableZone;
                        }
                        var facility = putawayFacilityResult.Data;
                        // [设施Id，可供工作数],首先过滤设施状态为工作中、空闲中和设备启用的设施
                        var facilityList = facility.Where(t => (t.FacilityStatus == FacilityStatus.工作中 || t.FacilityStatus == FacilityStatus.空闲中) && t.Enabled == Enabled.有效).Select(t => new { t.Id, t.MultiTask, t.FacilityType }).ToList();
                        // A lane with no working or idle enabled facility cannot take the task, so
                        // the next zone is tried.
                        if (facilityList.Count == 0)
                        {
                            continue;
                        }

                        // Zero means no device found yet, which assumes real facility Ids convert
                        // to non-zero ints.
                        var DoDevice = 0;
                        for (int j = 0; j < facilityList.Count; j++)
                        {
                            LogisticsDevice logisticsDevice;

                            // Facility types map to the matching logistics device; unlisted types
                            // are treated as 堆垛机.
                            switch (facilityList[j].FacilityType)
                            {
                                case FacilityType.四向车:
                                    logisticsDevice = LogisticsDevice.四向车;
                                    break;
                                case FacilityType.堆垛机:
                                    logisticsDevice = LogisticsDevice.堆垛机;
                                    break;
                                case FacilityType.人工:
                                    logisticsDevice = LogisticsDevice.搬运工;
                                    break;
                                case FacilityType.提升机:
                                    logisticsDevice = LogisticsDevice.提升机;
                                    break;
                                case FacilityType.AGV:
                                    logisticsDevice = LogisticsDevice.AGV;
                                    break;
                                default:
                                    logisticsDevice = LogisticsDevice.堆垛机;
                                    break;
                            }
                            // 物流任务类型+物流任务状态=》查询此通道所有任务(一上料口，二下料口）
                            LogisticsTaskQueryModel query = new LogisticsTaskQueryModel
                            {
                                DoDevice = facilityList[j].Id.ToInt(),
                                LogisticsDevice = logisticsDevice,
                                Enabled = Enabled.有效
                            };
                            // Fetches the device's enabled tasks, but only those still 新建 count
                            // toward its load.
                            var facilityTask = await _repository.QueryAll(query);
                            int openTaskQty = facilityTask.Where(t => t.LogisticsStatus == LogisticsStatus.新建).ToList().Count;
                            // MultiTask is the device's concurrent task limit. With MultiTask 2,
                            // two new tasks mark it full; one new task lets it be chosen.
                            if (openTaskQty >= facilityList[j].MultiTask.ToInt())
                            {
                                continue;
                            }
                            else
                            {
                                DoDevice = facilityList[j].Id.ToInt();
                                break;
                            }
                        }
                        // No device in this lane has spare capacity, so the zone is skipped.
                        if (DoDevice == 0)
                        {
                            continue;
                        }

                        availableZone = availableZoneList[i];
                        break;
                    }
                    return availableZone;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into the same empty-entity result as "no zone
                // found".
                _logger.LogError($"查找可用储区方法【GetInZone】执行异常" + ex);
                return new ZoneEntity();
            }
        }
    }
}
