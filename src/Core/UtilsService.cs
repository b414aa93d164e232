/*
 * Shared warehouse helper methods used by other services. They parse workflow tactics strings into
 * enum values and pick the logistics device or storage devices for a station or lane from facility
 * records. They also filter candidate stations against facility blacklists and read, bind and
 * apply per-account data permissions. Other methods read interface and transmit-log settings from
 * WmsConfig, write transmit-log rows, and call configured rule-check endpoints over HTTP. The
 * class holds no state beyond its injected readonly dependencies. ModelTacticsCheck and
 * GetModelBusConfig build on ResolveTactics and GetInterfaceConfigurationUrl, and TransmitLog is
 * gated by GetTransmitLogConfiguration, so changing those helpers changes their callers too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core.Extensions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Utils.Core;
using SysaTro.Lib.Utils.Core.Extensions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Lib.Utils.Core.Models;
using SysaTro.Module.Cms.Application.AccountDataPermissionService;
using SysaTro.Module.Cms.Domain.Account.Models;
using SysaTro.Module.Cms.Domain.AccountDataPermission;
using SysaTro.Module.Cms.Domain.AccountDataPermission.Models;
using SysaTro.Module.Common.Application.DictService;
using SysaTro.Module.Common.Domain.DictItem;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.WmsCore.Abstractions;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.StorerMasterData;
using SysaTro.Module.Wms.Domain.TransmitLog;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Infrastructure;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SysaTro.Module.Wms.Application.Core
{
    /// <summary>
    /// 通用方法服务实现
    /// </summary>
    public class UtilsService : IUtilsService
    {
        /// <summary>
        /// Queried either by station LocationId or by area and lane; these facility rows decide
        /// device type, usable devices and blacklist filtering.
        /// </summary>
        private readonly IFacilityRepository _facilityRepository;
        /// <summary>
        /// WmsConfig is fetched from this provider inside every method that needs interface,
        /// transmit-log or tactics settings; this class caches none of it.
        /// </summary>
        private readonly IConfigProvider _configProvider;
        private readonly IAccountDataPermissionService _accountDataPermissionService;
        private readonly IAccountDataPermissionRepository _accountDataPermissionRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly IZoneRepository _zoneRepository;
        private readonly IStorerMasterDataRepository _storerMasterDataRepository;
        private readonly ITransmitLogRepository _transmitLogRepository;
        private readonly IDictService _dictService;
        private readonly IDictItemRepository _dictItemRepository;
        private readonly IMapper _mapper;
        /// <summary>
        /// 数据库上下文对象
        /// </summary>
        private readonly WmsDbContext _dbContext;
        /// <summary>
        /// Used only to open the unit of work in BindDataPermissions, so permission writes go
        /// through the CMS context and not the WMS one.
        /// </summary>
        private readonly SysaTro.Module.Cms.Infrastructure.Repositories.CmsDbContext _cmsdbContext;
        /// <summary>
        /// FilterDataPermissions reads the current account from here; when it is null, no
        /// permission filtering or paging is applied.
        /// </summary>
        private readonly ILoginInfo _loginInfo;
        /// <summary>
        /// Receives the diagnostic written when a transmit-log event has area-specific settings but
        /// none for the requested area.
        /// </summary>
        private readonly IMessageLogger _messageLogger;
        /// <summary>
        /// 初始化依赖注入
        /// </summary>
        /// <param name="facilityRepository"></param>
        /// <param name="configProvider"></param>
        /// <param name="accountDataPermissionService"></param>
        /// <param name="areaRepository"></param>
        /// <param name="storerMasterDataRepository"></param>
        /// <param name="accountDataPermissionRepository"></param>
        /// <param name="dbContext"></param>
        /// <param name="mapper"></param>
        /// <param name="cmsdbContext"></param>
        public UtilsService(IFacilityRepository facilityRepository,
            IConfigProvider configProvider,
            IAccountDataPermissionService accountDataPermissionService,
            IAreaRepository areaRepository,
            IStorerMasterDataRepository storerMasterDataRepository,
            IAccountDataPermissionRepository accountDataPermissionRepository,
            WmsDbContext dbContext,
            IMapper mapper,
            SysaTro.Module.Cms.Infrastructure.Repositories.CmsDbContext cmsdbContext,
            ILoginInfo loginInfo,
            IDictService dictService,
            ITransmitLogRepository transmitLogRepository,
            IMessageLogger messageLogger,
            IDictItemRepository dictItemRepository,
            IZoneRepository zoneRepository)
        {
            // Each injected dependency is stored as given, with no null checks, so a missing
            // dependency only surfaces when a method that uses it runs.
            _facilityRepository = facilityRepository;
            _configProvider = configProvider;
            _accountDataPermissionService = accountDataPermissionService;
            _areaRepository = areaRepository;
            _storerMasterDataRepository = storerMasterDataRepository;
            _accountDataPermissionRepository = accountDataPermissionRepository;
            _dbContext = dbContext;
            _mapper = mapper;
            _cmsdbContext = cmsdbContext;
            _loginInfo = loginInfo;
            _dictService = dictService;
            _transmitLogRepository = transmitLogRepository;
            _messageLogger = messageLogger;
            _dictItemRepository = dictItemRepository;
            _zoneRepository = zoneRepository;

        }
        /// <summary>
        /// 业务流程策略解析成业务流程枚举集合
        /// </summary>
        /// <param name="tactics">业务流程策略，示例：1003100600041005</param>
        /// <returns></returns>
        public List<WorkflowTactics> ResolveTactics(string tactics)
        {
            // Null, empty or whitespace-only input yields an empty list and not an error, so
            // callers can pass an unset tactics field and simply get no tactics.
            if (string.IsNullOrEmpty(tactics))
                return new List<WorkflowTactics>();
            if (string.IsNullOrWhiteSpace(tactics))
                return new List<WorkflowTactics>();
            List<WorkflowTactics> validTactics = new List<WorkflowTactics>();
            // Trimming first keeps surrounding spaces from shifting the four-character boundaries.
            string strTactics = tactics.Trim();
            // Example: "1003100600041005" splits into "1003", "1006", "0004" and "1005", and each
            // chunk is converted with ToInt and cast to WorkflowTactics in input order.
            string[] substr = GetSeparateSubString(strTactics, 4);
            for (int i = 0; i < substr.Length; i++)
            {
                // A trailing piece shorter than four characters is dropped: for "100310" only
                // "1003" becomes a tactic and "10" is ignored. The enum cast itself does not check
                // that the number is a defined WorkflowTactics member.
                if (substr[i].Length == 4)
                    validTactics.Add((WorkflowTactics)substr[i].ToInt());
            }
            return validTactics;
        }
        /// <summary>
        /// 解析策略编号，编号四位转换为int放回集合
        /// </summary>
        /// <param name="srcString"></param>
        /// <param name="subLength"></param>
        /// <returns></returns>
        private string[] GetSeparateSubString(string srcString, int subLength)
        {
            // The array length is the ceiling of Length / subLength: 16 characters with subLength
            // 4 give 4 slots, and 6 characters give 2.
            int len;
            if ((srcString.Length % subLength) == 0)
                len = (srcString.Length / subLength);
            else
                len = (srcString.Length / subLength) + 1;
            string[] str = new string[len];
            string target = srcString;
            // i fills the array while p advances by subLength. The loop stops once p reaches the
            // string end, so the number of iterations equals the computed array length and each
            // slot is filled once.
            for (int i = 0, p = 0; p < target.Length; p += subLength)
            {
                // A fixed-width chunk is cut only while more than subLength characters remain;
                // otherwise the remainder, 1 to subLength characters long, becomes the last
                // element.
                if ((target.Length - p) > subLength)
                {
                    str[i++] = target.Substring(p, subLength);
                }
                else
                {
                    str[i++] = target.Substring(p);
                }
            }
            return str;
        }       
        /// <summary>
        /// 根据站台获取物流设备类型-入库
        /// </summary>
        /// <param name="stationId"></param>
        /// <returns></returns>
        public async Task<LogisticsDevice> GetLogisticsDeviceIn(long stationId)
        {
            // STACKERCRANE is the fallback both when no facility is found for the station and when
            // its loading mode matches none of the listed cases.
            var result = LogisticsDevice.STACKERCRANE;
            // The first facility whose LocationId equals the station id decides the result; any
            // other facility on the same station is ignored.
            var facility = await _facilityRepository.Find(m => m.LocationId == stationId, true).FirstAsync();
            if (facility != null)
            {
                // Mapping: PLC gives SCS, DragAGV gives PALLETCARRIER, QuadAGV and Manual both
                // give AGV, and STACKERCRANE stays STACKERCRANE.
                switch (facility.LoadingMode)
                {
                    case LoadingMode.PLC:
                        result = LogisticsDevice.SCS;
                        break;
                    case LoadingMode.STACKERCRANE:
                        result = LogisticsDevice.STACKERCRANE;
                        break;
                    case LoadingMode.DragAGV:
                        result = LogisticsDevice.PALLETCARRIER;
                        break;
                    case LoadingMode.QuadAGV:
                        result = LogisticsDevice.AGV;
                        break;
                    case LoadingMode.Manual:
                        result = LogisticsDevice.AGV;
                        break;
                    default:
                        result = LogisticsDevice.STACKERCRANE;
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// 根据站台获取物流设备类型-出库
        /// </summary>
        /// <param name="stationId"></param>
        /// <returns></returns>
        public async Task<LogisticsDevice> GetLogisticsDeviceOut(long stationId)
        {
            // Same lookup as the inbound version, but the discharge mode decides the device, so a
            // station can load with one device type and unload with another.
            var result = LogisticsDevice.STACKERCRANE;
            var facility = await _facilityRepository.Find(m => m.LocationId == stationId, true).FirstAsync();
            if (facility != null)
            {
                switch (facility.DischargeMode)
                {
                    case DischargeMode.PLC:
                        result = LogisticsDevice.SCS;
                        break;
                    case DischargeMode.STACKERCRANE:
                        result = LogisticsDevice.STACKERCRANE;
                        break;
                    case DischargeMode.DragAGV:
                        result = LogisticsDevice.PALLETCARRIER;
                        break;
                    case DischargeMode.QuadAGV:
                        result = LogisticsDevice.AGV;
                        break;
                    case DischargeMode.Manual:
                        result = LogisticsDevice.AGV;
                        break;
                    default:
                        result = LogisticsDevice.STACKERCRANE;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// 根据巷道站点获取物流设备类型-出库
        /// </summary>
        /// <param name="locationEntity">站点</param>
        /// <returns></returns>
        public async Task<LogisticsDevice> GetLogisticsDeviceOutForLane(LocationEntity locationEntity)
        {

            // Unlike GetLogisticsDeviceOut, the facility is found by the station's area and lane
            // among enabled stacker facilities. Its discharge mode then maps the same way, with
            // STACKERCRANE when nothing matches.
            var result = LogisticsDevice.STACKERCRANE;
            var facility = await _facilityRepository.Find(m => m.AreaId == locationEntity.AreaId && m.Lane == locationEntity.Lane && m.FacilityType == FacilityType.STACKER && m.Enabled == Enabled.Enable, true).FirstAsync();
            if (facility != null)
            {
                switch (facility.DischargeMode)
                {
                    case DischargeMode.PLC:
                        result = LogisticsDevice.SCS;
                        break;
                    case DischargeMode.STACKERCRANE:
                        result = LogisticsDevice.STACKERCRANE;
                        break;
                    case DischargeMode.DragAGV:
                        result = LogisticsDevice.PALLETCARRIER;
                        break;
                    case DischargeMode.QuadAGV:
                        result = LogisticsDevice.AGV;
                        break;
                    case DischargeMode.Manual:
                        result = LogisticsDevice.AGV;
                        break;
                    default:
                        result = LogisticsDevice.STACKERCRANE;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// 存储区站点获取物流设备-堆垛机
        /// </summary>
        /// <param name="locationEntity">站点</param>
        /// <returns></returns>
        public async Task<IResultModel<List<FacilityEntity>>> GetAsrsFacility(LocationEntity locationEntity)
        {
            var result = new ResultModel<List<FacilityEntity>>();
            // Collects every enabled stacker on the station's area and lane. Only those in Normal
            // or MBD status count as usable, and an empty usable set fails with a message naming
            // the station code and lane.
            IList<FacilityEntity> list = await _facilityRepository.Find(m => m.AreaId == locationEntity.AreaId && m.Lane == locationEntity.Lane && m.FacilityType == FacilityType.STACKER && m.Enabled == Enabled.Enable, true).ToListAsync();
            List<FacilityEntity> facilitys = list.Where(t => t.FacilityStatus == FacilityStatus.Normal || t.FacilityStatus == FacilityStatus.MBD).ToList();
            if (facilitys.Count == 0)
            {
                return result.Failed($"存储区站点【{locationEntity.StationCode}】所在巷道【{locationEntity.Lane}】找不到可用的堆堆机设备");
            }
            return result.Success(facilitys, "success");
        }
        /// <summary>
        /// 根据库区获取上下架设备
        /// </summary>
        /// <param name="area"></param>
        /// <param name="lane"></param>
        /// <returns></returns>
        public async Task<IResultModel<List<FacilityEntity>>> GetFacility(int area, int lane)
        {
            var result = new ResultModel<List<FacilityEntity>>();
            // A single query loads enabled stacker, AGV and manual facilities for the area and
            // lane. Outcomes: none at all, more than one device type bound, or one type with or
            // without a usable device.
            IList<FacilityEntity> facilityEntities = await _facilityRepository.Find(m => m.AreaId == area && m.Lane == lane && (m.FacilityType == FacilityType.STACKER || m.FacilityType == FacilityType.AGV || m.FacilityType == FacilityType.Manual) && m.Enabled == Enabled.Enable, true).ToListAsync();
            if (facilityEntities.Any())
            {
                // Counting distinct FacilityType values enforces one device kind per lane: two
                // stackers give a count of 1 and pass, while a stacker plus an AGV give 2 and
                // fail.
                int count = facilityEntities.Select(m => m.FacilityType).Distinct().Count();
                if (count > 1)
                {
                    return result.Failed(string.Format("目标库区【{0}】，目标巷道【{1}】，上下架设备配置异常：堆垛机、AGV、人工，只能绑定一种", area, lane));
                }
                // This status filter decides whether at least one usable device exists; the
                // success result below returns only the devices in a usable status.
                List<FacilityEntity> facilitys = facilityEntities.Where(t => t.FacilityStatus == FacilityStatus.Normal || t.FacilityStatus == FacilityStatus.MBD).ToList();
                if (facilitys.Count == 0)
                {
                    return result.Failed(string.Format("目标库区【{0}】，目标巷道【{1}】，找不到可用的上下架设备", area, lane));
                }
                return result.Success(facilitys, "success");
            }
            else
            {
                // Reached when the lane has no enabled device of any of the three types, which is
                // reported separately from devices that exist but are unusable.
                return result.Failed(string.Format("目标库区【{0}】，目标巷道【{1}】，未找到可用上下架设备。堆垛机、AGV、人工，必须绑定一种", area, lane));
            }

        }
             
        /// <summary>
        /// 获取接口地址
        /// </summary>
        /// <param name="interfaceName"></param>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public IResultModel<string> GetInterfaceConfigurationUrl(string interfaceName, int areaId = 0)
        {
            var result = new ResultModel<string>();
            WmsConfig wmsConfig = _configProvider.Get<WmsConfig>();
            Infrastructure.InterfaceConfiguration configInfo = new Infrastructure.InterfaceConfiguration();
            // Only enabled entries whose InterfaceName equals the argument exactly are considered;
            // the string comparison is case-sensitive.
            List<Infrastructure.InterfaceConfiguration> wmsConfigList = wmsConfig.InterfaceConfig.Where(it => it.Enabled == Enabled.Enable && it.InterfaceName == interfaceName).ToList();
            if (wmsConfigList.Count == 0)
            {
                return result.Failed($"在WMS接口配置中未找到【{interfaceName}】的配置");
            }

            // If any matching entry is tied to an area (AreaId > 0), an entry must match areaId
            // exactly. With entries for areas 1 and 2 and areaId 0, nothing matches unless an
            // entry also has AreaId 0, and the call fails. Without area entries, the first match
            // is used whatever areaId is.
            if (wmsConfigList.Exists(m => m.AreaId > 0))
            {
                configInfo = wmsConfigList.Find(m => m.AreaId == areaId);
            }
            else
            {
                configInfo = wmsConfigList.FirstOrDefault();
            }
            // An entry with no URL is reported with the same message as a missing entry, so
            // callers see one failure for both cases.
            if (configInfo == null || StringExtensions.IsNull(configInfo.Url))
            {
                return result.Failed($"在WMS接口配置中未找到【{interfaceName}】的配置");
            }
            return result.Success(configInfo.Url, "success");
        }

        /// <summary>
        /// 判断兼任事件
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="eventName"></param>
        /// <param name="areaId"></param>
        /// <returns></returns>
        private async Task<bool> GetTransmitLogConfiguration(string tableName, string eventName, int? areaId = null)
        {
            // A missing WmsConfig or a missing TransmitLogConfig means no event is configured, so
            // TransmitLog writes nothing.
            var config = _configProvider.Get<WmsConfig>();
            if (config == null)
            {
                return false;
            }
            if (config.TransmitLogConfig == null)
            {
                return false;
            }

            // Entries must be enabled and match both table name and event name. If no entry
            // restricts by area, any single match is enough to return true.
            List<TransmitLogConfiguration> wmsConfigList = config.TransmitLogConfig.Where(it => it.Enabled == Enabled.Enable && it.TableName == tableName && it.EventName == eventName).ToList();
            if (wmsConfigList == null || !wmsConfigList.Any())
            {
                return false;
            }
            //先查找库区
            if (wmsConfigList.Any(m => m.AreaId > 0) && areaId.HasValue && areaId.Value > 0)
            {
                // Reached only when some entry has AreaId > 0 and a positive areaId is given. With
                // entries for areas 3 and 5, areaId 4 is logged and returns false; with areaId 0
                // the area check is skipped and the result is true.
                var wmsConfig = wmsConfigList.FirstOrDefault(m => m.AreaId == areaId.Value);
                if (wmsConfig == null)
                {
                    // The logger call is awaited before returning false, so an exception it throws
                    // reaches TransmitLog's caller.
                    await _messageLogger.MessageLog("WMS业务事件配置检查执行异常=>", MethodBase.GetCurrentMethod(), "", "", $"在WMS业务事件配置中未找到：库区ID【{areaId.Value}】业务表【{tableName}】事件名【{eventName}】的配置");
                    return false;             
                }
                
            }
            // True covers both an unrestricted match and a match on the requested area.
            return true;
        }

        /// <summary>
        /// 检查站台黑名单（装载或放置）
        /// </summary>
        /// <param name="portList">站台</param>
        /// <param name="blacklistChekType"></param>
        /// <param name="checkStation"></param>
        /// <returns></returns>
        public async Task<IResultModel<List<LocationEntity>>> CheckStationBlacnlist(List<LocationEntity> portList, BlacklistChekType blacklistChekType, LocationEntity checkStation)
        {
            var result = new ResultModel<List<LocationEntity>>();
            List<LocationEntity> list = new List<LocationEntity>();
            // Each candidate port is kept unless its enabled facility's blacklist for the
            // requested direction contains checkStation's id. One facility query runs per port, in
            // order, so the surviving ports keep their input order.
            for (int i = 0; i < portList.Count; i++)
            {
                // Only enabled facilities are consulted. A port whose facility is missing or
                // disabled is kept without any blacklist check.
                FacilityEntity facility = await _facilityRepository.Find(m => m.LocationId == portList[i].Id && m.Enabled == Enabled.Enable, true).FirstAsync();
                if (facility != null)
                {
                    switch (blacklistChekType)
                    {
                        case BlacklistChekType.Load:
                            if (facility.LoadingBlacklist.NotNull())
                            {
                                // The blacklist is a comma-separated list of location ids compared
                                // as exact strings: with "12,15" and checkStation id 15 the port
                                // is dropped, and with id 1 it is kept.
                                string[] locationIds = facility.LoadingBlacklist.Split(',');
                                if (locationIds.Length > 0)
                                {
                                    if (!locationIds.Contains(checkStation.Id.ToString()))
                                    {
                                        list.Add(portList[i]);
                                    }
                                }
                                else
                                {
                                    list.Add(portList[i]);
                                }
                            }
                            else
                            {
                                list.Add(portList[i]);
                            }
                            break;
                        case BlacklistChekType.Discharge:
                            // Discharge checks use the discharge blacklist with the same
                            // comma-separated, exact-string rule as loading.
                            if (facility.DischargeBlacklist.NotNull())
                            {
                                string[] locationIds = facility.DischargeBlacklist.Split(',');
                                if (locationIds.Length > 0)
                                {
                                    if (!locationIds.Contains(checkStation.Id.ToString()))
                                    {
                                        list.Add(portList[i]);
                                    }
                                }
                                else
                                {
                                    list.Add(portList[i]);
                                }
                            }
                            else
                            {
                                list.Add(portList[i]);
                            }
                            break;
                        // Any other check type keeps the port without reading either blacklist.
                        default:
                            list.Add(portList[i]);
                            break;
                    }
                }
                else
                {
                    list.Add(portList[i]);
                }
            }
            // An empty result, including the case of an empty portList, is reported as a failure
            // and never as an empty success.
            if (list.Any())
            {
                return result.Success(list, "success");
            }
            else
            {
                return result.Failed("移除黑名单后，可用站点为空");
            }
        }

        /// <summary>
        /// 用户特定需要绑定到数据模型的属性值
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> QueryBindDataPermissions(AccountDataPermissionQueryModel model)
        {
            // AccountId and PropertyName are both required, and each is checked before any
            // permission lookup runs.
            if (model.AccountId.IsNull())
            {
                return ResultModel.Failed("查询参数AccountId必填");
            }

            if (model.PropertyName.IsNull())
            {
                return ResultModel.Failed("查询参数PropertyName必填");
            }

            // The permission service supplies the account's stored permissions; each one with
            // allowed values is turned into display options below.
            List<QueryDataPermissionExtensions.DataPermission> dataPermissions = await _accountDataPermissionService.GetDataPermissions(model);
            var result = new List<OptionResultModel>();
            foreach (var permission in dataPermissions)
            {
                // Null permissions and permissions with no allowed values add no options.
                if (permission != null && permission.AllowedValues.Count() > 0)
                {
                    // Only AreaId, ZoneId and StorerKey are recognised, and other property names
                    // contribute nothing. Allowed values that no longer resolve to an entity are
                    // skipped, so the option list can be shorter than the stored values.
                    switch (permission.PropertyName)
                    {
                        case "AreaId":
                            foreach (var value in permission.AllowedValues)
                            {
                                int id = value.ToInt();
                                AreaEntity areaEntity = await _areaRepository.GetAsync(value);
                                if (areaEntity != null)
                                {
                                    // The label joins id and name, so area 3 named ColdStore
                                    // becomes "3(ColdStore)". Value holds the entity id, and Data
                                    // keeps the raw allowed value.
                                    result.Add(new OptionResultModel()
                                    {
                                        Label = areaEntity.Id.ToString() + "(" + areaEntity.AreaName + ")",
                                        Value = areaEntity.Id,
                                        Data = value
                                    });
                                }
                            }
                            break;
                        case "ZoneId":
                            foreach (var value in permission.AllowedValues)
                            {
                                int id = value.ToInt();
                                ZoneEntity zoneEntity = await _zoneRepository.GetAsync(value);
                                if (zoneEntity != null)
                                {
                                    result.Add(new OptionResultModel()
                                    {
                                        Label = zoneEntity.Id.ToString() + "(" + zoneEntity.ZoneCode + ")",
                                        Value = zoneEntity.Id,
                                        Data = value
                                    });
                                }
                            }
                            break;
                        case "StorerKey":
                            foreach (var value in permission.AllowedValues)
                            {
                                string storerKey = value.ToString();
                                // Storer keys resolve only to storers of the cargo-owner type; a
                                // key of any other storer type produces no option.
                                StorerMasterDataEntity storerMasterDataEntity = await _storerMasterDataRepository.Find(m => m.StorerKey == storerKey && m.StorerType == StorerType.Cargoowner, true).FirstAsync();
                                if (storerMasterDataEntity != null)
                                {
                                    result.Add(new OptionResultModel()
                                    {
                                        Label = storerMasterDataEntity.StorerKey + "(" + storerMasterDataEntity.CompanyShortNme + ")",
                                        Value = storerMasterDataEntity.StorerKey,
                                        Data = value
                                    });
                                }
                            }
                            break;
                    }

                }

            }
            // Succeeds even when no option was produced, returning an empty list.
            return ResultModel.Success(result);
        }

        /// <summary>
        /// 用户特定需要绑定到数据模型的属性值
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> BindDataPermissions(Module.Cms.Application.AccountDataPermissionService.ViewModels.AccountDataPermissionAddModel model)
        {
            // Same required-field checks as QueryBindDataPermissions, done before the unit of work
            // is opened.
            if (model.AccountId.IsNull())
            {
                return ResultModel.Failed("查询参数AccountId必填");
            }
            if (model.PropertyName.IsNull())
            {
                return ResultModel.Failed("查询参数PropertyName必填");
            }

            //响应分批提交的unitOfWork
            var cmauow = _cmsdbContext.NewUnitOfWork();
            try
            {
                // Existing rows for this account and property decide the path: each existing row
                // is updated or deleted, or a new row is inserted when none exists.
                IList<AccountDataPermissionEntity> dataPermissions = await _accountDataPermissionRepository.Find(m => m.AccountId == model.AccountId && m.PropertyName == model.PropertyName, true).ToListAsync();
                if (dataPermissions.Count > 0)
                {
                    foreach (var permission in dataPermissions)
                    {
                        if (permission == null)
                        {
                            continue;
                        }
                        // A missing AllowedValuesJson or the literal "[]" deletes the row; any
                        // other text replaces the stored value as given, without being parsed
                        // here.
                        if (model.AllowedValuesJson.NotNull() && model.AllowedValuesJson != "[]")
                        {
                            permission.AllowedValuesJson = model.AllowedValuesJson;
                            await _accountDataPermissionRepository.UpdateAsync(permission, cmauow);
                        }
                        else
                        {
                            await _accountDataPermissionRepository.DeleteAsync(permission.Id, cmauow);
                        }
                    }
                }
                else
                {
                    // With no existing row, the whole add model is mapped to a new entity and
                    // inserted, even when AllowedValuesJson is empty.
                    var entity = _mapper.Map<AccountDataPermissionEntity>(model);
                    await _accountDataPermissionRepository.AddAsync(entity, cmauow);
                }
                // Commit runs only after every update, delete or insert has been issued on this
                // one unit of work. An exception before this point skips the commit and comes back
                // as a failed result carrying the exception message.
                cmauow.Commit();
                return ResultModel.Success();
            }
            catch (Exception ex)
            {
                return ResultModel.Failed("数据权限绑定执行异常：" + ex.Message);
            }
            finally
            {
                // The unit of work is disposed after both success and failure.
                if (cmauow != null)
                    cmauow.Dispose();
            }
        }

        /// <summary>
        /// 获取账号表（人员表）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> GetAccount(AccountQueryModel model, AccountType type)
        {
            // Passes the query model and account type straight to the permission service and
            // returns its result unchanged.
            return await _accountDataPermissionService.GetAccount(model, type);

        }

        /// <summary>
        /// 获取过滤后的列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sourceList"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<(List<T> paginatedData, int totalRecords)> FilterDataPermissions<T>(List<T> sourceList, int pageIndex, int pageSize)
        {
            // Without login info, the whole source list is returned with its full count, and
            // pageIndex and pageSize are not applied on this path.
            if (_loginInfo == null)
            {
                return (sourceList, sourceList.Count);
            }
            var adpQueryModel = new AccountDataPermissionQueryModel() { AccountId = _loginInfo.AccountId.ToString() };
            // An account id rejected by IsNull also returns the unpaged source list.
            if (adpQueryModel.AccountId.IsNull())
            {
                return (sourceList, sourceList.Count);
            }
            // The account's permissions are fetched with a fresh query model and handed, together
            // with the paging values, to FilterByPermissions, whose page and total are returned
            // unchanged.
            List<QueryDataPermissionExtensions.DataPermission> userDataPermissions = await _accountDataPermissionService.GetDataPermissions(new AccountDataPermissionQueryModel() { AccountId = _loginInfo.AccountId.ToString() });
            var (paginatedData, totalRecords) = sourceList.FilterByPermissions(userDataPermissions, pageIndex, pageSize);
            return (paginatedData, totalRecords);

        }

        /// <summary>
        /// 获取字典
        /// </summary>
        /// <param name="dictGroup"></param>
        /// <param name="dictCode"></param>
        /// <returns></returns>
        public async Task<List<OptionResultModel>> GetDict(string dictGroup, string dictCode)
        {

            // A failed dictionary lookup becomes an empty list, so callers get the same result for
            // a failure and for an empty dictionary.
            IResultModel<List<OptionResultModel>> result = await _dictService.GetDict(dictGroup, dictCode);
            if (result.Successful)
            {
                return result.Data;
            }
            return new List<OptionResultModel>();

        }

        /// <summary>
        /// 获取字典-库存增加减少方向
        /// </summary>
        /// <param name="dictGroup"></param>
        /// <param name="dictCode"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public async Task<InventoryFilter> GetDictInventoryFilter(string dictGroup, string dictCode, string value)
        {
            // Only the wms group with the transfertype or shipmenttype codes is looked up,
            // compared case-insensitively here, while the repository query below uses the
            // arguments as given. Every other group or code yields None.
            if (dictGroup.ToLower().Equals("wms") && (dictCode.ToLower().Equals("transfertype") || dictCode.ToLower().Equals("shipmenttype")))
            {
                DictItemEntity dictItemEntity = await _dictItemRepository.Find(m => m.GroupCode == dictGroup && m.DictCode == dictCode && m.Value == value, true).FirstAsync();
                if (dictItemEntity == null)
                {
                    return InventoryFilter.None;
                }
                // The item's Extend text picks the direction case-insensitively: value "T01" with
                // Extend "Po" gives PO, "so" gives SO, and anything else or an empty Extend gives
                // None.
                if (dictItemEntity.Extend.NotNull())
                {
                    if (dictItemEntity.Extend.ToLower().Equals("po"))
                    {
                        return InventoryFilter.PO;

                    }
                    else if (dictItemEntity.Extend.ToLower().Equals("so"))
                    {
                        return InventoryFilter.SO;
                    }
                }
            }
            return InventoryFilter.None;

        }

        /// <summary>
        /// 发送触发事件消息
        /// </summary>
        /// <param name="tableName">业务表</param>
        /// <param name="eventName">事件名</param>
        /// <param name="transmitLogId">业务ID</param>
        /// <param name="transmitLogKey">业务编号</param>
        /// <param name="udf1">自定义1</param>
        /// <param name="udf2">自定义2</param>
        /// <param name="udf3">自定义3</param>
        /// <param name="uow">工作单元</param>
        /// <returns></returns>
        public async Task<bool> TransmitLog(string tableName, string eventName, string transmitLogKey, long transmitLogId = 0, int whseId = 0, int areaId = 0, string udf1 = null,
         string udf2 = null, string udf3 = null, IUnitOfWork uow = null)
        {
            // Table name, event name and key are required; if any one is missing, false is
            // returned before configuration or the database is touched.
            if (StringExtensions.IsNull(tableName))
                return false;
            if (StringExtensions.IsNull(eventName))
                return false;
            if (StringExtensions.IsNull(transmitLogKey))
                return false;
            // Configuration gates the write. If the event is not configured for this table, event
            // and area, nothing is logged and false is returned.
            bool isConfiguration = await GetTransmitLogConfiguration(tableName, eventName, areaId);
            if (!isConfiguration)
                return false;
            
            TransmitLogEntity transmitModel = new TransmitLogEntity()
            {
                WhseId = whseId,
                AreaId = areaId,
                TableName = tableName,
                EventName = eventName,
                TransmitLogId = transmitLogId,
                TransmitLogKey = transmitLogKey,
                Udf1 = udf1,
                Udf2 = udf2,
                Udf3 = udf3
            };
            // hasTran records whether the caller supplied the unit of work. A caller-owned unit of
            // work is neither committed nor disposed here, so the row becomes durable only when
            // the caller commits.
            bool hasTran = true;
            //--如果uow为null则在此处响应uow
            if (uow==null)
            {
                uow = _dbContext.NewUnitOfWork();
                hasTran = false;
            }              
            bool result;
            try
            {
                // With a local unit of work, commit happens only when AddAsync reports success. An
                // exception skips the commit and propagates after the finally block disposes the
                // local unit of work.
                result = await _transmitLogRepository.AddAsync(transmitModel, uow);
                //---如果uow为null则在此处提交uow              
                if (!hasTran)
                {
                    if (result)
                        uow.Commit();
                }
            }
            finally
            {
                if (!hasTran)
                    uow.Dispose();
            }
            // True means AddAsync succeeded; with a caller-owned unit of work the commit is still
            // the caller's job.
            return result;
        }


        /// <summary>
        /// ModelTacticsCheck
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requstModel"></param>
        /// <param name="Tactics"></param>
        /// <param name="interfaceName"></param>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public IResultModel ModelTacticsCheck<T>(T requstModel, string Tactics, string interfaceName, int areaId = 0)
        {
            // WmsConfig is read here for the tactics check, and GetInterfaceConfigurationUrl reads
            // it again for the URL.
            var wmsConfig = _configProvider.Get<WmsConfig>();
            //解析业务流程策略
            List<WorkflowTactics> selectedTactics = ResolveTactics(Tactics);
            string url = string.Empty;
            // The external check runs when the tactics string contains TacticsMatching or the
            // configuration has an enabled NodePoint entry with StepTactics 9002. Otherwise the
            // method succeeds without any HTTP call.
            bool CheckTactics = selectedTactics.Exists(m => m.Equals(WorkflowTactics.TacticsMatching)) || wmsConfig.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.NodePoint && (int)m.StepTactics == 9002 && m.Enabled == Enabled.Enable);

            if (!CheckTactics)
            {
                return ResultModel.Success();
            }
            // The URL comes from the interface configuration for this name and area, following the
            // area-matching rules of GetInterfaceConfigurationUrl.
            IResultModel<string> interfaceCfgUrlResult = GetInterfaceConfigurationUrl(interfaceName, areaId);
            if (!interfaceCfgUrlResult.Successful)
            {
                return ResultModel.Failed(interfaceCfgUrlResult.Msg);
            }
            url = interfaceCfgUrlResult.Data;

            if (StringExtensions.IsNull(url))
            {
                return ResultModel.Failed($"接口【{interfaceName}】,地址异常");
            }
            // The request model is serialised to JSON and posted as UTF-8 with a 30000 ms timeout.
            string requestJson = JsonConvert.SerializeObject(requstModel);
            var httpItem = new HttpItemModel()
            {
                URL = url,
                Encoding = System.Text.Encoding.UTF8,
                PostEncoding = System.Text.Encoding.UTF8,
                Method = "post",
                ContentType = "application/json",
                Postdata = requestJson,
                Timeout = 30000,
                Accept = "*/*",
            };
            var httpHelper = new HttpHelper();
            var postResult = httpHelper.HttpPost(httpItem);
            // On HTTP 200 the body is parsed as JSON with a numeric code field. Code 1 passes; any
            // other code fails with the msg field as its message, so {"code":0,"msg":"bad"} fails
            // with "bad".
            if (postResult.StatusCode == HttpStatusCode.OK)
            {
                var sJson = postResult.Html;
                JObject responseData = JObject.Parse(sJson);
                var code = responseData["code"].Value<int>();
                if (code == 1)
                {
                    return ResultModel.Success();
                }
                return ResultModel.Failed(responseData["msg"].Value<string>());
            }
            else
            {
                // Any other status code returns the raw response body as the failure message.
                return ResultModel.Failed(postResult.Html);
            }
        }


        /// <summary>
        /// get方式业务规则接口校验
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel<BusCheckResultModel>> GetModelBusConfig(BusCheckRequestModel model)
        {
            var config = _configProvider.Get<WmsConfig>();
            var result = new ResultModel<BusCheckResultModel>();
            var resultdata = new BusCheckResultModel();
            string url = string.Empty;
            //无配置
            bool inventoryBusConfig = config.TacticsConfig.Exists(m => m.WorkflowStep == WorkflowStep.NodePoint && (int)m.StepTactics == 9003 && m.Enabled == Enabled.Enable);
            if (!inventoryBusConfig)
            {
                // BusType serves as the dictionary code and BusCode as the item value under the
                // wms group, so only transfertype or shipmenttype bus types can yield PO or SO.
                InventoryFilter inventoryFilter = await GetDictInventoryFilter("wms", model.BusType, model.BusCode);
                resultdata.InventoryFilter = inventoryFilter;
                return result.Success(resultdata, "success");
            }
            // The interface lookup always passes area 0, so when area-specific entries exist, only
            // an entry with AreaId 0 can match.
            IResultModel<string> interfaceCfgUrlResult = GetInterfaceConfigurationUrl(model.BusInterfaceName, 0);
            if (!interfaceCfgUrlResult.Successful)
            {
                return result.Failed(interfaceCfgUrlResult.Msg);
            }
            url = interfaceCfgUrlResult.Data;

            if (StringExtensions.IsNull(url))
            {
                return result.Failed($"接口【{model.BusInterfaceName}】,地址异常");
            }
            var httphelper = new HttpHelper();
            string requestJson = JsonConvert.SerializeObject(model);
            // The model's properties are turned into a query string and appended as is to the
            // configured URL; this method adds no separator of its own.
            var queryString = httphelper.ObjectToQueryString(model);
            var httpItem = new HttpItemModel()
            {
                URL = url + queryString,//URL     URL地址 
                Encoding = Encoding.UTF8,//Encoding 设置URL的Encoding属性.[可以为空]
                PostEncoding = Encoding.UTF8,// PostEncoding POST的Encoding属性.[可以为空]
                Method = "get",//Type 设置Method属性.[可以为空,默认:GET]
                ContentType = "application/json",//返回类型 [可以为空,默认:text/html]
                Postdata = "",//Post请求时要发送的字符串Post数据 [可以为空]
                Timeout = 30000,//连接超时时间 [可以为空,默认:100000]
                Accept = "*/*",
            };
          
            // On HTTP 200 the body is deserialised straight into BusCheckResultModel, and a body
            // that yields null, such as the JSON literal null or an empty string, fails with
            // "failed".
            var rsponse = httphelper.HttpPost(httpItem);
            if (rsponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var content = rsponse.Html;             
                BusCheckResultModel responseData = JsonConvert.DeserializeObject<BusCheckResultModel>(content);
                if (responseData != null)
                {
                    return result.Success(responseData, "success");
                }
                return result.Failed("failed");
                
            }
            // Other status codes return the response body as the failure message.
            return result.Failed(rsponse.Html);
        }
    }
}
