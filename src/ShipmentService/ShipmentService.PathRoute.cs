/*
 * Plans the outbound logistics route for a shipment header. For one route node, it also finds the
 * enabled locations that serve as that node's stations and the matching out-ports.
 * GetShipmentPathRote builds a single-node path when only one of the loading and discharge places
 * is set. When both are set, it asks _pathRoute to resolve a template instead.
 * GetShipmentStationList takes one LogisticsTaskPath, the type the first method returns, and
 * branches on its node type and end-station type, querying _locationRepository by grid, station
 * code or layer and group. Both methods report problems as ResultModel failures rather than
 * throwing.
 */
using SysaTro.Module.Wms.Application.Abstractions;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.ShipmentService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Shipment;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.ShipmentService
{
    /// <summary>
    /// 出库服务
    /// </summary>
    public partial class ShipmentService : IShipmentService
    {
        /// <summary>
        /// 规划出库路线
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel<List<LogisticsTaskPath>>> GetShipmentPathRote(ShipmentEntity model)
        {
            // The result object is created first so that every early return below can call Failed
            // on it.
            ResultModel<List<LogisticsTaskPath>> result = new ResultModel<List<LogisticsTaskPath>>();

            //声明出库物流路线
            if (model == null)
            {
                return result.Failed($"规划出库物流路线异常=>出库单头为空");
            }

            List<LogisticsTaskPath> pathroutes = new List<LogisticsTaskPath>();
            // When both places are missing there is no route to plan, so the next branch only ever
            // sees exactly one place set.
            if (model.PlaceOfLoading.IsNull() && model.PlaceOfDischarge.IsNull())
            {
                return result.Failed($"规划出库物流路线异常 =>出库单【{model.ShipmentKey}】装货位置和卸货位置未维护");
            }

            //1.如果出库单的装货站点和卸货站点只有一个，那么就只有一个物流节点组成一个物流路线
            if (model.PlaceOfLoading.IsNull()
                || model.PlaceOfDischarge.IsNull())
            {
                if (model.PlaceOfLoading.NotNull())
                {
                    // With only a loading place there is a single node, so StartStation stays null
                    // and the loading place becomes the end station with Next set to false.
                    LogisticsTaskPath path = new LogisticsTaskPath()
                    {
                        StartStation = null,
                        EndStation =
                        {
                            StationType = StationType.LoadingStation,
                            StationCode = model.PlaceOfLoading,
                            Next = false
                        }
                    };
                    pathroutes.Add(path);
                }
                else if (model.PlaceOfDischarge.NotNull())
                {
                    // With only a discharge place, the single end station is typed as a picking
                    // station, not an unloading station.
                    LogisticsTaskPath path = new LogisticsTaskPath()
                    {
                        StartStation = null,
                        EndStation =
                        {
                            StationType = StationType.PickingStation,
                            StationCode = model.PlaceOfDischarge,
                            Next = false,
                        }
                    };
                    pathroutes.Add(path);
                }
            }
            else
            {
                //出库单制造商需要调用立库逆向接口,立库返回的予以通过制造商订单号作为根节点的起始点解析逆向抬头
                PathType pathType = model.ExternShipmentKey?.StartsWith("31") == true ? PathType.InverseToOutInBoundTask : PathType.OutToOutInBoundTask;
                // The template key is the two codes joined by a hyphen, so loading A1 and
                // discharge B2 give "A1-B2". The inverse path type is chosen only when
                // ExternShipmentKey starts with "31". A null key gives the out-to-out type through
                // the ?. and == true check.
                var routesResult = await _pathRoute.ResolvePathTemplate(path: model.PlaceOfLoading + "-" + model.PlaceOfDischarge, pathType: pathType);
                if (routesResult.Successful)
                {
                    if (routesResult.Data != null)
                    {
                        // The resolved list replaces the empty list. A successful resolve that
                        // carries null data is still reported as a failure.
                        pathroutes = routesResult.Data;
                    }
                    else
                    {
                        return result.Failed($"规划出库物流路线异常=>出库路线解析异常，路径为空");
                    }
                }
                else
                {
                    // The resolver's own message is appended so the caller sees why template
                    // resolution failed.
                    return result.Failed("规划出库物流路线异常=>" + routesResult.Msg);
                }
            }
            // In the single-place branch the list holds exactly one path. Otherwise it holds
            // whatever the template resolved to.
            return result.Success(pathroutes, "success");
        }

        /// <summary>
        /// 获取出库站点清单
        /// </summary>
        /// <param name="logisticsTaskPath"></param>
        /// <returns></returns>
        public async Task<IResultModel<ShipmentStationListModel>> GetShipmentStationList(LogisticsTaskPath logisticsTaskPath)
        {
            ResultModel<ShipmentStationListModel> result = new ResultModel<ShipmentStationListModel>();
            ShipmentStationListModel shipmentStationLists = new ShipmentStationListModel();
            if (logisticsTaskPath == null)
            {
                return result.Failed($"获取出库站点清单异常=>入参：【logisticsTaskPath】为空");
            }

            #region 起始或者最终的出库对应的出库口

            // InNode and any other node type skip every lookup and return success with the freshly
            // created model, unfilled.
            switch (logisticsTaskPath.NodeType)
            {
                case NodeType.OutNode:
                    {
                        switch (logisticsTaskPath.EndStation.StationType)
                        {
                            case StationType.PickingStation:
                                {
                                    // Picking station codes are used as the Grid filter, so they
                                    // must be digits only. Because the pattern uses *, an empty
                                    // code also passes.
                                    if (!new Regex("^[0-9]*$").IsMatch(logisticsTaskPath.EndStation.StationCode))
                                    {
                                        return result.Failed($"获取出库拣货站点清单异常=>站点类型：【{logisticsTaskPath.EndStation.StationType.ToDescription()}】的站点编码：【{logisticsTaskPath.EndStation.StationCode}】应为纯数字字符");
                                    }
                                    //1。根据站点编码获取对应储位（可能是多个储位）
                                    var pickStationLists = await _locationRepository.QueryAll(new SysaTro.Module.Wms.Domain.Location.Models.LocationQueryModel
                                    {
                                        Grid = logisticsTaskPath.EndStation.StationCode,
                                        Enabled = Enabled.Normal
                                    });
                                    //2.依据储位内部分类的出入口获取对应的出库口则是【该拣货站点类型】
                                    var pickStationList = pickStationLists.Where(t => t.ExAreaType == AreaType.ShipmentArea
                                    && (t.LocationType == LocationType.OutInPort || t.LocationType == LocationType.OutPort)).ToList();
                                    // Of the enabled locations on that grid, only shipment-area
                                    // locations typed as out-port or in/out-port count as picking
                                    // stations. If none remain, the station is treated as unbound.
                                    if (pickStationList.Count == 0)
                                    {
                                        return result.Failed($"获取出库拣货站点清单异常=>站点类型：【{logisticsTaskPath.EndStation.StationType.ToDescription()}】，站点编码：【{logisticsTaskPath.EndStation.StationCode}】没有绑定拣货站点或绑定的站点类型不是出库口或出入口");
                                    }
                                    //3.非出入口出库站点，则是换层出库口出库，则这里需要获取预留出库口
                                    var pickgrouplayer = pickStationList.Select(m => new { m.Layer, m.Group }).Distinct().ToList();
                                    // Distinct layer and group pairs make each pair be queried
                                    // once. For example, three stations on layer 2 group 1 and one
                                    // on layer 3 group 1 give two queries.
                                    foreach (var item in pickgrouplayer)
                                    {
                                        var outPortLists = await _locationRepository.QueryAll(new SysaTro.Module.Wms.Domain.Location.Models.LocationQueryModel
                                        {
                                            Layer = item.Layer,
                                            Group = item.Group,
                                            Enabled = Enabled.Normal
                                        });
                                        // A pair with no enabled locations, or with no suitable
                                        // ports, is skipped. The branch fails only when every pair
                                        // yields nothing.
                                        if (outPortLists.Count == 0)
                                        {
                                            continue;
                                        }
                                        //获取分组内的出库口
                                        var outPortList = outPortLists.Where(t => (t.LocationType == LocationType.OutInPort || t.LocationType == LocationType.OutPort) && t.ExAreaType != AreaType.ShipmentArea).ToList();
                                        if (outPortList.Count == 0)
                                        {
                                            continue;
                                        }
                                        // Out-ports use the opposite area filter:
                                        // non-shipment-area ports on the same layer and group.
                                        // Ports from every pair accumulate into one list.
                                        shipmentStationLists.OutPorts.AddRange(outPortList);
                                    }
                                    if (shipmentStationLists.OutPorts.Count == 0)
                                    {
                                        // The message names only the first station's group and
                                        // layer, even when several pairs were searched.
                                        return result.Failed($"获取出库站点清单异常=>路线组：【{pickStationList[0].Group}】，层：【{pickStationList[0].Layer}】，找不到立库出库口");
                                    }
                                    shipmentStationLists.Stations = pickStationList;
                                    break;
                                }
                            case StationType.LoadingStation:
                                // Loading stations are looked up by StationCode rather than Grid,
                                // and their codes get no digits-only check.
                                var pickStationLists1 = await _locationRepository.QueryAll(new SysaTro.Module.Wms.Domain.Location.Models.LocationQueryModel
                                {
                                    StationCode = logisticsTaskPath.EndStation.StationCode,
                                    Enabled = Enabled.Normal,
                                });
                                var pickStationList1 = pickStationLists1.Where(t => t.ExAreaType == AreaType.ShipmentArea && (t.LocationType == LocationType.OutInPort || t.LocationType == LocationType.OutPort)).ToList();
                                if (pickStationList1.Count == 0)
                                {
                                    return result.Failed($"获取出库站点清单异常=>站点类型：【{logisticsTaskPath.EndStation.StationType.ToDescription()}】，站点编码：【{logisticsTaskPath.EndStation.StationCode}】，不存在或站点类型不是出库口或出入口");
                                }
                                // Only the first matching station's layer and group are used to
                                // find out-ports. The picking branch, by contrast, walks every
                                // distinct pair.
                                var outPortLists11 = await _locationRepository.QueryAll(new SysaTro.Module.Wms.Domain.Location.Models.LocationQueryModel
                                {
                                    Layer = pickStationList1[0].Layer,
                                    Group = pickStationList1[0].Group,
                                    Enabled = Enabled.Normal
                                });
                                // No enabled locations at all on that layer and group fails here.
                                if (outPortLists11.Count == 0)
                                {
                                    return result.Failed($"获取出库站点清单异常=>路线组：【{pickStationList1[0].Group}】，层：【{pickStationList1[0].Layer}】，找不到立库出库口");
                                }
                                var outPortList11 = outPortLists11.Where(t => (t.LocationType == LocationType.OutInPort || t.LocationType == LocationType.OutPort) && t.ExAreaType != AreaType.ShipmentArea).ToList();
                                // Locations exist but none are non-shipment-area ports, which
                                // fails with the same message.
                                if (outPortList11.Count == 0)
                                {
                                    return result.Failed($"获取出库站点清单异常=>路线组：【{pickStationList1[0].Group}】，层：【{pickStationList1[0].Layer}】，找不到立库出库口");
                                }
                                shipmentStationLists.OutPorts.AddRange(outPortList11);

                                shipmentStationLists.Stations = pickStationList1;
                                break;
                            case StationType.UnloadingStation:
                                {
                                    // For unloading stations, the non-shipment-area ports found
                                    // under the station code are themselves the stations, and
                                    // OutPorts is left untouched.
                                    var outPortLists1 = await _locationRepository.QueryAll(new SysaTro.Module.Wms.Domain.Location.Models.LocationQueryModel
                                    {
                                        StationCode = logisticsTaskPath.EndStation.StationCode,
                                        Enabled = Enabled.Normal
                                    });
                                    var outPortList = outPortLists1.Where(t => t.ExAreaType != AreaType.ShipmentArea && (t.LocationType == LocationType.OutInPort || t.LocationType == LocationType.OutPort)).ToList();
                                    if (outPortList.Count == 0)
                                    {
                                        return result.Failed($"获取出库站点清单异常=>站点类型：【{logisticsTaskPath.EndStation.StationType.ToDescription()}】，站点编码：【{logisticsTaskPath.EndStation.StationCode}】，不存在或站点类型不是出库口或出入口");
                                    }
                                    shipmentStationLists.Stations = outPortList;
                                    break;
                                }
                            default:
                                {
                                    // Any other end-station type under an out node is rejected
                                    // rather than returning an empty list.
                                    return result.Failed($"获取出库站点清单异常=>未定义或错误的出库拣货站点类型");
                                }
                        }
                        break;
                    }
                case NodeType.InNode:
                    {
                        break;
                    }
                default:
                    break;
            }

            #endregion 起始或者最终的出库对应的出库口

            // Reached by successful out-node lookups and by in-node or unknown node types, which
            // return the model unfilled.
            return result.Success(shipmentStationLists, "success");
        }
    }
}
