/*
 * Turns a configured route template, named by a start-end code and a path type, into a list of
 * logistics task segments, and checks each segment's stations against the location repository.
 * ResolvePathTemplate reads the enabled template from WmsConfig and walks its ordered stations to
 * build First and Middle segments. It then hands the list to StationCheck, which sends each
 * segment to StartStationCheck, EndStationCheck or MiddleStationCheck by NodeType. The checks stop
 * at the first failure message, and ResolvePathTemplate returns that message instead of the list.
 * GetStationEntity uses the same per-type lookups to resolve a segment's two ends into location
 * records without failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Infrastructure;
using SysaTro.Lib.Config.Abstractions;


namespace SysaTro.Module.Wms.Application.Core
{
    public class PathRoute : IPathRoute
    {
        /// <summary>
        /// Source of every location lookup made by the check methods and GetStationEntity; every
        /// query filters on Enabled, so a disabled location counts as missing.
        /// </summary>
        private readonly ILocationRepository _locationRepository;
        /// <summary>
        /// Read only in ResolvePathTemplate, once per call, to fetch the current WmsConfig and its
        /// list of path templates.
        /// </summary>
        private readonly IConfigProvider _configProvider;

        public PathRoute(IConfigProvider configProvider, ILocationRepository locationRepository)
        {
            _configProvider = configProvider;
            _locationRepository = locationRepository;
        }

        /// <summary>
        /// 解析路线路径模板
        /// </summary>
        /// <param name="path">路线路径编码</param>
        /// <param name="pathType">路线路径类型</param>
        /// <returns></returns>
        public async Task<IResultModel<List<LogisticsTaskPath>>> ResolvePathTemplate(string path, PathType pathType)
        {
            ResultModel<List<LogisticsTaskPath>> result = new ResultModel<List<LogisticsTaskPath>>();
            // The path must be non-null and contain a dash; a code such as "AB" fails here, while
            // "A-B-C" passes this test but fails the length check below.
            if (!path.Contains("-")) return result.Failed(string.Format("路径模板名{0}格式错误，正确格式为【起点-终点】",path));
            string[] pathArray = path.Split('-');
            // Exactly two parts are required; the parts are not used afterwards, and only the full
            // path is matched against configuration.
            if (pathArray.Length != 2) return result.Failed(string.Format("路径模板名{0}格式错误，正确格式为【起点-终点】", path));
            WmsConfig config = _configProvider.Get<WmsConfig>();
            // Picks the first template that is enabled, has exactly the same path code (ordinal,
            // case-sensitive string comparison) and has the requested path type; a disabled
            // template with a matching code is treated as missing.
            PathTemplateConfiguration pathTemplate = config.PathTemplateConfig.Find(it => it.Enabled == Enabled.Enable && it.Path.Equals(path) && it.PathType == pathType);
            // The message names both the path type description and the code, because the lookup
            // needs both to match.
            if (pathTemplate == null) return result.Failed($"未找到路线模板类型【{pathType.ToDescription()}】模板代码【{path}】的路线配置");
            List<LogisticsTaskPath> logisticsTaskPathList = new List<LogisticsTaskPath>();

            // Each template station is visited once in order, and i decides whether it is treated
            // as first, last or middle; for a one-station template the first-station branch wins,
            // because it is tested before the last-station one.
            for (int i = 0; i < pathTemplate.PathRoute.Count; i++)
            {
                PathStation nownode = new PathStation();
                PathStation nextnode = new PathStation();
                LogisticsTaskPath logisticsTaskPath = new LogisticsTaskPath();
                nownode = pathTemplate.PathRoute[i].Copy();
                // The last station has no successor, so nextnode stays the freshly constructed
                // PathStation for it; this matters only where a segment uses nextnode, that is,
                // when Next is true.
                if (i < pathTemplate.PathRoute.Count - 1)
                {
                    nextnode = pathTemplate.PathRoute[i + 1].Copy();
                }
                if (i == 0)
                {
                    // Next=true on the first station makes a segment from it to the second
                    // station; Next=false means the route begins by arriving at this station, so
                    // the segment has no start.
                    if (nownode.Next)
                    {
                        logisticsTaskPath.StartStation = nownode;
                        logisticsTaskPath.EndStation = nextnode;
                        // Outbound and transfer routes must begin with an arrival-only segment,
                        // because StartStationCheck validates EndStation as the first outbound
                        // point for those types; a Next=true first station is rejected here before
                        // any repository call.
                        if (pathType == PathType.Onbound || pathType == PathType.Transfer)
                        {
                            return result.Failed(string.Format("路线模板类型为出库或调拨时，首节点Next必须为false"));
                        }       
                    }
                    else
                    {
                        logisticsTaskPath.StartStation = null;
                        logisticsTaskPath.EndStation = nownode;
                    }
                    // Both first-station shapes are tagged First, so StationCheck sends them to
                    // StartStationCheck.
                    logisticsTaskPath.NodeType = NodeType.First;                   
                }
                else if (i == pathTemplate.PathRoute.Count - 1)
                {
                    // The last station never gets a segment of its own: with both ends null, the
                    // filter below drops it, so arriving at it is represented by the previous
                    // segment's EndStation.
                    logisticsTaskPath.StartStation = null;
                    logisticsTaskPath.EndStation = null;
                    logisticsTaskPath.NodeType = NodeType.Last;
                }
                else
                {                 
                    // A middle station with Next=false produces an empty segment that is discarded
                    // below, so the route has no hop starting from that station.
                    if (nownode.Next)
                    {
                        logisticsTaskPath.StartStation = nownode;
                        logisticsTaskPath.EndStation = nextnode;
                        logisticsTaskPath.NodeType = NodeType.Middle;
                    }
                    else
                    {
                        logisticsTaskPath.StartStation = null;
                        logisticsTaskPath.EndStation = null;
                        logisticsTaskPath.NodeType = NodeType.Middle;
                    }                
                }
            
                // Only segments with at least one end are kept; this filter removes the last
                // station and any Next=false middle station from the output.
                if(logisticsTaskPath.StartStation!=null||logisticsTaskPath.EndStation!=null)logisticsTaskPathList.Add(logisticsTaskPath);
            }

            // Validation runs on the whole list after it is built, using the template's own
            // PathType, which equals pathType because of the lookup filter.
            IResultModel checkResult = await StationCheck(logisticsTaskPathList, pathTemplate.PathType);
            if (!checkResult.Successful)
            {
                // The caller receives only the first failing segment's message; no partial list is
                // returned.
                return result.Failed(checkResult.Msg);
            }
            return result.Success(logisticsTaskPathList,"success");
        }

        /// <summary>
        /// 校验路线路径模板站点
        /// </summary>
        /// <param name="taskPaths">路线模板路径段</param>
        /// <param name="pathType">路线模板类型</param>
        /// <returns></returns>
        public async Task<IResultModel> StationCheck(List<LogisticsTaskPath> taskPaths, PathType pathType)
        {
            // An empty list is an error, for example the list built from a template that has no
            // stations at all.
            if (taskPaths.Count == 0) return ResultModel.Failed("路线模板解析异常=>路线列表为空");

            for (int i = 0; i < taskPaths.Count; i++)
            {
                var taskPath = taskPaths[i];
                if (taskPath.NodeType == NodeType.First)
                {
                    IResultModel checkResult = await StartStationCheck(taskPath, pathType);
                    if (!checkResult.Successful)
                    {
                        return ResultModel.Failed(checkResult.Msg);
                    }
                }
                else if (taskPath.NodeType == NodeType.Last)
                {
                    IResultModel checkResult = await EndStationCheck(taskPath, pathType);
                    if (!checkResult.Successful)
                    {
                        return ResultModel.Failed(checkResult.Msg);
                    }
                }
                else
                {
                    IResultModel checkResult = await MiddleStationCheck(taskPath);
                    if (!checkResult.Successful)
                    {
                        return ResultModel.Failed(checkResult.Msg);
                    }
                }
            }
            return ResultModel.Success();
        }
        /// <summary>
        /// 起始站点校验
        /// </summary>
        /// <param name="taskPath">路径节点</param>
        /// <param name="pathType">路线类型</param>
        /// <returns></returns>
        public async Task<IResultModel> StartStationCheck(LogisticsTaskPath taskPath, PathType pathType)
        {
            // stationList and stationFirst are scratch values, reassigned in the branches and used
            // only for existence checks.
            List<LocationEntity> stationList = new List<LocationEntity>();
            LocationEntity stationFirst = new LocationEntity();
            switch (pathType)
            {
                case PathType.Onbound:
                case PathType.Transfer:
                    {
                        if (taskPath.NodeType == NodeType.First)
                        {
                            if (taskPath.EndStation == null)
                            {
                                return ResultModel.Failed("路线模板解析异常=>路线首节点目标站点为空");
                            }

                            // The first arrival point must be able to dispatch goods. It may be a
                            // board-area outbound port backed by a storage-area outbound port on
                            // the same layer and group, a station group containing such ports, or
                            // a storage-area outbound station. LocationId and other station types
                            // are rejected by the default branch.
                            switch (taskPath.EndStation.StationType)
                            {
                                case StationType.Station:
                                    // Looks up enabled locations with this station code and keeps
                                    // only board-area ones (ExAreaType Board) whose type is
                                    // Outbound or OutboundAndIn; the first match supplies the
                                    // layer and group used next.
                                    var stations = await _locationRepository.QueryAll(new LocationQueryModel()
                                    {
                                        StationCode = taskPath.EndStation.StationCode,
                                        Enabled = Enabled.Enable,
                                    });
                                    //出库口
                                    stationList = stations.Where(t => (t.LocationType == LocationType.Outbound || t.LocationType == LocationType.OutboundAndIn) && (t.ExAreaType == AreaType.Board)).ToList();
                                    // A non-empty stationList means stationFirst below is not
                                    // null, so reading its Layer and Group cannot hit a null.
                                    if (stationList.Count == 0) return ResultModel.Failed("路线模板解析异常=>站点区站点【" + taskPath.EndStation.StationCode + "】，不存在或站点类型不是出库口或出入口");
                                    stationFirst = stationList.FirstOrDefault();

                                    //存储区对应出库口校验
                                    var locationOutPortEntityList = await _locationRepository.QueryAll(new LocationQueryModel()
                                    {
                                        Layer = stationFirst.Layer,
                                        Group = stationFirst.Group,
                                        Enabled = Enabled.Enable,
                                    });
                                    // The board port's layer and group must also contain at least
                                    // one enabled, non-board outbound port, so goods can leave
                                    // storage toward it; only the count of codes is used.
                                    var locationOutPorts = new List<string>();
                                    locationOutPorts = locationOutPortEntityList.Where(t => (t.LocationType == LocationType.Outbound || t.LocationType == LocationType.OutboundAndIn) && (t.ExAreaType != AreaType.Board)).Select(t => t.StationCode).ToList();
                                    if (locationOutPorts.Count == 0) return ResultModel.Failed("路线模板解析异常=>路线组【" + stationFirst.Group + "】，层【" + stationFirst.Layer + "】,找不到存储区出库口");
                                    break;
                                case StationType.StationGroup:
                                    //出库口
                                    bool strVal2 = new Regex(@"^[0-9]*$").IsMatch(taskPath.EndStation.StationCode);
                                    // The group code is matched against a digits-only pattern
                                    // before it is used as the Grid filter; a code such as "A1"
                                    // fails here without a repository call.
                                    if (!strVal2) return ResultModel.Failed("路线模板解析异常=>站点组【" + taskPath.EndStation.StationCode + "】，应为纯数字字符");
                                    var stations2 = await _locationRepository.QueryAll(new LocationQueryModel()
                                    {
                                        Grid = taskPath.EndStation.StationCode,
                                        Enabled = Enabled.Enable,
                                    });
                                    // Keeps the group's board-area ports that can send goods out;
                                    // the group fails if none are bound.
                                    stationList = stations2.Where(t => t.ExAreaType == AreaType.Board && (t.LocationType == LocationType.Outbound || t.LocationType == LocationType.OutboundAndIn)).ToList();
                                    if (stationList.Count == 0) return ResultModel.Failed("路线模板解析异常=>站点组【" + taskPath.EndStation.StationCode + "】，没有绑定站点或站点类型不是出库口或出入口");

                                    //存储区对应出库口校验
                                    var locationOutPorts2 = new List<string>();
                                    // Distinct compares the anonymous (Layer, Group) pairs by
                                    // value, so each layer-group pair is queried once even when
                                    // several ports share it.
                                    var stationGroupLayer = stationList.Select(m => new { m.Layer, m.Group }).Distinct().ToList();
                                    foreach(var item in stationGroupLayer)
                                    {
                                        var _locationOutPortEntityList = await _locationRepository.QueryAll(new LocationQueryModel()
                                        {
                                            Layer = item.Layer,
                                            Group = item.Group,
                                            Enabled = Enabled.Enable,
                                        });
                                        List<string> _locationOutPorts = _locationOutPortEntityList.Where(t => (t.LocationType == LocationType.Outbound || t.LocationType == LocationType.OutboundAndIn) && (t.ExAreaType != AreaType.Board)).Select(t => t.StationCode).ToList();
                                        // A layer-group pair without a storage-area outbound port
                                        // is skipped rather than failing, and the group passes if
                                        // any pair has one. For example, ports in (layer 1, group
                                        // 1) and (layer 2, group 1) pass when only layer 2 has
                                        // such a port.
                                        if (_locationOutPorts.Count == 0)
                                        {
                                            continue;
                                        }
                                        else
                                            locationOutPorts2.AddRange(_locationOutPorts);
                                    }
                                    if (locationOutPorts2.Count == 0) return ResultModel.Failed("路线模板解析异常=>站点组【" + taskPath.EndStation.StationCode + "】，找不到存储区出库口");
                                    break;
                                case StationType.StorageArea:
                                    // A storage-area start point is looked up directly: the code
                                    // must belong to an enabled, non-board location of type
                                    // Outbound or OutboundAndIn. This filter uses AreaType,
                                    // whereas the station and group cases filter on ExAreaType.
                                    stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.EndStation.StationCode && m.AreaType != AreaType.Board && (m.LocationType == LocationType.Outbound || m.LocationType == LocationType.OutboundAndIn) && m.Enabled == Enabled.Enable).FirstAsync();
                                    if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>存储区出库站点【" + taskPath.EndStation.StationCode + "】，不存在");
                                    break;
                                default:
                                    return ResultModel.Failed("路线模板解析异常=>存储区出库站点【" + taskPath.EndStation.StationCode + "】，站点类型配置错误");
                            }
                        }
                    }
                    break;
                case PathType.Backbound:
                    {
                        // Backbound first segments must have both ends, so the template's first
                        // station needs Next=true; a Next=false first station leaves StartStation
                        // null and fails here.
                        if (taskPath.StartStation == null)
                        {
                            return ResultModel.Failed("路线模板解析异常=>路线节点起始站点为空");
                        }
                        if (taskPath.EndStation == null)
                        {
                            return ResultModel.Failed("路线模板解析异常=>路线节点目标站点为空");
                        }
                        // A Backbound route may start from a board station or a storage-area
                        // station, and each only needs to exist and be enabled. Station groups are
                        // refused explicitly, and LocationId falls to the default error.
                        switch (taskPath.StartStation.StationType)
                        {
                            case StationType.Station:
                                // Board start stations only need to exist here; unlike the Onbound
                                // and Transfer rules, no port type is required.
                                stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.StartStation.StationCode && m.AreaType == AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                                if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>站点区站点【" + taskPath.StartStation.StationCode + "】，不存在");
                                break;
                            case StationType.StationGroup:
                                return ResultModel.Failed("路线模板解析异常=>路线节点起始站点类型必须为站点或储位");
                            case StationType.StorageArea:
                                stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.StartStation.StationCode && m.AreaType != AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                                if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.StartStation.StationCode + "】，不存在");
                                break;
                            default:
                                return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.StartStation.StationCode + "】，站点类型配置错误");
                        }
                        // The end of a Backbound first hop may also be a location addressed by Id,
                        // which must belong to an enabled non-board location.
                        switch (taskPath.EndStation.StationType)
                        {
                            case StationType.Station:
                                stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.EndStation.StationCode && m.AreaType == AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                                if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>站点区站点【" + taskPath.EndStation.StationCode + "】，不存在");
                                break;
                            case StationType.StationGroup:
                                return ResultModel.Failed("路线模板解析异常=>路线节点目标站点类型必须为站点、储位站点或储位ID");
                            case StationType.StorageArea:
                                stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.EndStation.StationCode && m.AreaType != AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                                if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.EndStation.StationCode + "】，不存在");
                                break;
                            case StationType.LocationId:
                                // In the LocationId case, the station code holds a numeric Id;
                                // ToInt converts it for comparison with the entity Id.
                                int locid = taskPath.EndStation.StationCode.ToInt();
                                stationFirst = await _locationRepository.Find(m => m.Id == locid && m.AreaType != AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                                if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>存储区储位ID【" + taskPath.EndStation.StationCode + "】，不存在");
                                break;
                            default:
                                return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.EndStation.StationCode + "】，站点类型配置错误");
                        }
                    }
                    break;
            }
            // Reached when every applicable check passed, or when the path type has no rules in
            // this method.
            return ResultModel.Success();

        }

        /// <summary>
        /// 最后一个节点校验
        /// </summary>
        /// <param name="taskPath">路径节点</param>
        /// <param name="pathType">路线类型</param>
        /// <returns></returns>
        public async Task<IResultModel> EndStationCheck(LogisticsTaskPath taskPath, PathType pathType)
        {
            List<LocationEntity> stationList = new List<LocationEntity>();
            LocationEntity stationFirst = new LocationEntity();
            // stationList and stationFirst are reassigned in each branch and serve only as
            // existence checks.
            switch (pathType)
            {
                case PathType.Onbound:
                case PathType.Backbound:
                    {
                        if (taskPath.StartStation == null)
                        {
                            return ResultModel.Failed("路线模板解析异常=>路线尾节点起始站点为空");
                        }
                        // These are the inbound versions of the start-point rules. Accepted are a
                        // board Inbound or OutboundAndIn port with a storage-area inbound port on
                        // the same layer and group, a digits-only station group with at least one
                        // such pair, or an existing non-board storage station. Unlike the start
                        // check, the storage-area case does not filter on location type.
                        switch (taskPath.StartStation.StationType)
                        {
                            case StationType.Station:
                                var stations = await _locationRepository.QueryAll(new LocationQueryModel()
                                {
                                    StationCode = taskPath.StartStation.StationCode,
                                    Enabled = Enabled.Enable,
                                });
                                //入库口
                                stationList = stations.Where(t => (t.LocationType == LocationType.Inbound || t.LocationType == LocationType.OutboundAndIn) && (t.ExAreaType == AreaType.Board)).ToList();
                                // A non-empty list here means stationFirst is not null when its
                                // Layer and Group are read below.
                                if (stationList.Count == 0) return ResultModel.Failed("路线模板解析异常=>站点区站点【" + taskPath.StartStation.StationCode + "】，不存在或站点类型不是入库口或出入口");
                                stationFirst = stationList.FirstOrDefault();

                                //存储区对应入库口校验
                                var locationInPortEntityList = await _locationRepository.QueryAll(new LocationQueryModel()
                                {
                                    Layer = stationFirst.Layer,
                                    Group = stationFirst.Group,
                                    Enabled = Enabled.Enable,
                                });
                                var locationInPorts = new List<string>();
                                locationInPorts = locationInPortEntityList.Where(t => (t.LocationType == LocationType.Inbound || t.LocationType == LocationType.OutboundAndIn) && (t.ExAreaType != AreaType.Board)).Select(t => t.StationCode).ToList();
                                if (locationInPorts.Count == 0) return ResultModel.Failed("路线模板解析异常=>路线组【" + stationFirst.Group + "】，层【" + stationFirst.Layer + "】,找不到存储区入库口");
                                break;
                            case StationType.StationGroup:
                                //入库口
                                bool strVal2 = new Regex(@"^[0-9]*$").IsMatch(taskPath.StartStation.StationCode);
                                if (!strVal2) return ResultModel.Failed("路线模板解析异常=>站点组【" + taskPath.StartStation.StationCode + "】，应为纯数字字符");
                                var stations2 = await _locationRepository.QueryAll(new LocationQueryModel()
                                {
                                    Grid = taskPath.StartStation.StationCode,
                                    Enabled = Enabled.Enable,
                                });
                                stationList = stations2.Where(t => t.ExAreaType == AreaType.Board && (t.LocationType == LocationType.Inbound || t.LocationType == LocationType.OutboundAndIn)).ToList();
                                if (stationList.Count == 0) return ResultModel.Failed("路线模板解析异常=>站点组【" + taskPath.StartStation.StationCode + "】，没有绑定站点或站点类型不是入库口或出入口");

                                //存储区对应入库口校验
                                var locationInPorts2 = new List<string>();
                                // This uses the same per-pair accumulation as the outbound group
                                // case: pairs without a storage inbound port are skipped, and only
                                // an empty total fails.
                                var stationGroupLayer = stationList.Select(m => new { m.Layer, m.Group }).Distinct().ToList();
                                foreach (var item in stationGroupLayer)
                                {
                                    var _locationInPortEntityList = await _locationRepository.QueryAll(new LocationQueryModel()
                                    {
                                        Layer = item.Layer,
                                        Group = item.Group,
                                        Enabled = Enabled.Enable,
                                    });
                                    List<string> _locationInPorts = _locationInPortEntityList.Where(t => (t.LocationType == LocationType.Inbound || t.LocationType == LocationType.OutboundAndIn) && (t.ExAreaType != AreaType.Board)).Select(t => t.StationCode).ToList();
                                    if (_locationInPorts.Count == 0)
                                        continue;
                                    else
                                        locationInPorts2.AddRange(_locationInPorts);
                                }
                                if (locationInPorts2.Count == 0) return ResultModel.Failed("路线模板解析异常=>站点组【" + taskPath.StartStation.StationCode + "】，找不到存储区入库口");
                                break;
                            case StationType.StorageArea:
                                stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.StartStation.StationCode && m.AreaType != AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                                if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.StartStation.StationCode + "】，不存在");
                                break;
                            default:
                                return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.StartStation.StationCode + "】，站点类型配置错误");
                        }
                    }
                    break;
                case PathType.Transfer:
                    {
                        // Transfer last segments need both ends. The start may be a board or
                        // storage-area station, and the end may be the same kinds of station.
                        if (taskPath.StartStation == null)
                        {
                            return ResultModel.Failed("路线模板解析异常=>路线节点起始站点为空");
                        }
                        if (taskPath.EndStation == null)
                        {
                            return ResultModel.Failed("路线模板解析异常=>路线节点目标站点为空");
                        }
                        switch (taskPath.StartStation.StationType)
                        {
                            case StationType.Station:
                                stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.StartStation.StationCode && m.AreaType == AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                                if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>站点区站点【" + taskPath.StartStation.StationCode + "】，不存在");
                                break;
                            case StationType.StationGroup:
                                return ResultModel.Failed("路线模板解析异常=>路线节点起始站点类型必须为站点或储位");
                            case StationType.StorageArea:
                                stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.StartStation.StationCode && m.AreaType != AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                                if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.StartStation.StationCode + "】，不存在");
                                break;
                            default:
                                return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.StartStation.StationCode + "】，站点类型配置错误");
                        }
                        switch (taskPath.EndStation.StationType)
                        {
                            case StationType.Station:
                                stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.EndStation.StationCode && m.AreaType == AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                                if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>站点区站点【" + taskPath.EndStation.StationCode + "】，不存在");
                                break;
                            case StationType.StationGroup:
                            case StationType.LocationId:
                                // Transfer routes must end at a named station; station groups and
                                // Id-addressed locations are refused with the same message.
                                return ResultModel.Failed("路线模板解析异常=>路线节点目标站点类型必须为站点或储位站点");
                            case StationType.StorageArea:
                                stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.EndStation.StationCode && m.AreaType != AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                                if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.EndStation.StationCode + "】，不存在");
                                break;
                            default:
                                return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.EndStation.StationCode + "】，站点类型配置错误");
                        }
                    }
                    break;
            }
            // Reached when all applicable checks passed, or for a path type with no rules in this
            // method.
            return ResultModel.Success();
        }

        /// <summary>
        /// 中间节点校验
        /// </summary>
        /// <param name="taskPath">路径节点</param>
        /// <returns></returns>
        public async Task<IResultModel> MiddleStationCheck(LogisticsTaskPath taskPath)
        {
            List<LocationEntity> stationList = new List<LocationEntity>();
            LocationEntity stationFirst = new LocationEntity();

            if (taskPath.StartStation == null)
            {
                return ResultModel.Failed("路线模板解析异常=>路线节点起始站点为空");
            }
            if (taskPath.EndStation == null)
            {
                return ResultModel.Failed("路线模板解析异常=>路线节点目标站点为空");
            }
            switch (taskPath.StartStation.StationType)
            {
                case StationType.Station:
                    stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.StartStation.StationCode && m.AreaType == AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                    if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>站点区站点【" + taskPath.StartStation.StationCode + "】，不存在");
                    break;
                // A station group cannot start a middle hop; only a single named station or a
                // location Id can.
                case StationType.StationGroup:
                    return ResultModel.Failed("路线模板解析异常=>路线节点起始站点类型必须为站点、储位站点或储位Id");
                case StationType.StorageArea:
                    stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.StartStation.StationCode && m.AreaType != AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                    if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.StartStation.StationCode + "】，不存在");
                    break;
                case StationType.LocationId:
                    // The station code holds a numeric location Id here; it is converted with
                    // ToInt and matched against the Id of an enabled non-board location.
                    int locid = taskPath.StartStation.StationCode.ToInt();
                    stationFirst = await _locationRepository.Find(m => m.Id == locid && m.AreaType != AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                    if (stationFirst == null) return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.StartStation.StationCode + "】，不存在");
                    break;
                default:
                    return ResultModel.Failed("路线模板解析异常=>存储区站点【" + taskPath.StartStation.StationCode + "】，站点类型配置错误");
            }
            return ResultModel.Success();
        }

        /// <summary>
        /// Resolves a segment's two ends to location records using the same per-type lookups as the
        /// checks, but returns no failure result. A missing end, a station group or an unknown type
        /// gives null in that slot. The tuple is (start, end), so callers must handle null on
        /// either side, for example the start of an Onbound First segment, which is always null.
        /// </summary>
        public async Task<(LocationEntity, LocationEntity)> GetStationEntity(LogisticsTaskPath taskPath)
        {
            LocationEntity stationFirst = new LocationEntity();
            LocationEntity stationEnd = new LocationEntity();

            // Start and end are resolved independently; the two switches match except for which
            // station they read.
            if (taskPath.StartStation == null)
            {
                stationFirst = null;
            }
            else
            {
                switch (taskPath.StartStation.StationType)
                {
                    case StationType.Station:
                        stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.StartStation.StationCode && m.AreaType == AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                        break;
                    // A station group is not resolved to any entity, so its slot is null.
                    case StationType.StationGroup:
                        stationFirst = null;
                        break;
                    case StationType.StorageArea:
                        stationFirst = await _locationRepository.Find(m => m.StationCode == taskPath.StartStation.StationCode && m.AreaType != AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                        break;
                    case StationType.LocationId:
                        int locid = taskPath.StartStation.StationCode.ToInt();
                        stationFirst = await _locationRepository.Find(m => m.Id == locid && m.AreaType != AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                        break;
                    default:
                        stationFirst = null;
                        break;
                }
            }

            if (taskPath.EndStation == null)
            {
                stationEnd = null;
            }
            else
            {
                switch (taskPath.EndStation.StationType)
                {
                    case StationType.Station:
                        stationEnd = await _locationRepository.Find(m => m.StationCode == taskPath.EndStation.StationCode && m.AreaType == AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                        break;
                    case StationType.StationGroup:
                        stationEnd = null;
                        break;
                    case StationType.StorageArea:
                        stationEnd = await _locationRepository.Find(m => m.StationCode == taskPath.EndStation.StationCode && m.AreaType != AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                        break;
                    case StationType.LocationId:
                        int locid = taskPath.EndStation.StationCode.ToInt();
                        stationEnd = await _locationRepository.Find(m => m.Id == locid && m.AreaType != AreaType.Board && m.Enabled == Enabled.Enable).FirstAsync();
                        break;
                    default:
                        stationEnd = null;
                        break;
                }
            }

            // Either element may be null; neither is checked further before returning.
            return (stationFirst, stationEnd);
        
        }

    }
}
