/*
 * Sends conveyor and stacker tasks to the WCS over HTTP and computes zone capacity figures used
 * when choosing storage. Each send method finds the endpoint URL for the task's area and
 * serialises a task body to JSON. It posts the body, then turns both HTTP failures and
 * WCS-reported failures into a failure result instead of throwing. IssueConveyorToWCS reads
 * interface settings straight from WmsConfig and reports success as code "1". The HG_ methods get
 * the URL from _utils and report success as Sta "S". The two private helpers work out free
 * locations in a zone by subtracting reserved and already-planned pallets, and one turns that
 * figure into a per-SKU ranking value.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using AutoMapper;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Abstractions.Query;
using SysaTro.Lib.OSS.Abstractions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.Wcs.Enums;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Module.Wms.Domain.Zone;
using SysaTro.Module.Wms.Infrastructure;
using Dapper;
using Newtonsoft.Json;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Container;
using System.Data;
using System.Security.Principal;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    ///  WCS指令下发依赖服务
    /// </summary>
    public partial class LogisticsTaskService : ILogisticsTaskService
    {
        /// <summary>
        /// 输送线指令下发
        /// </summary>
        /// <param name="taskModel"></param>
        /// <param name="taskState"></param>
        /// <param name="startStationCode"></param>
        /// <param name="endStationCode"></param>
        /// <returns></returns>
        public WcsResponseModel IssueConveyorToWCS(LogisticsTaskEntity taskModel, TaskState taskState, string startStationCode, string endStationCode)
        {
            var configT = _configProvider.Get<WmsConfig>();
            var interfaceSortFour = new InterfaceConfiguration();
            // Only enabled entries named for conveyor task issue are candidates; an empty list
            // ends the call with code "0" before any request is built.
            var intefaceConfigListf = configT.InterfaceConfig.Where(it => it.Enabled == Enabled.Enabled && it.InterfaceName == "输送线任务下发").ToList();
            if (intefaceConfigListf.Count == 0)
            {
                return new WcsResponseModel { code = "0", msg = "未找到输送线任务下发接口配置" };
            }
            // Once any candidate has an AreaId above zero, only an exact area match is accepted
            // and zero-area entries are ignored. For example, with entries for AreaId 0 and 3 and
            // a task in area 5, Find returns null and the area error below is returned. With only
            // zero-area entries, the first one is used for every area.
            if (intefaceConfigListf.Exists(m => m.AreaId > 0))
            {
                interfaceSortFour = intefaceConfigListf.Find(m => m.AreaId == taskModel.AreaId);
            }
            else
            {
                interfaceSortFour = intefaceConfigListf.FirstOrDefault();
            }

            if (interfaceSortFour == null)
            {
                return new WcsResponseModel { code = "0", msg = $"未找到库区ID【{taskModel.AreaId}】的输送线任务下发接口配置 }}" };
            }
            var url = interfaceSortFour.Url;
            // taskState is sent as its numeric value converted to text, and Udf01/Udf02 travel as
            // define1/define2.
            var upbody = new SendConveyorTaskModel
            {
                reqSource = "WMS",
                taskId = taskModel.Id.ToString(),
                taskState = taskState.ToInt().ToString(),
                refTaskId = taskModel.RefTaskId,
                containerCode = taskModel.Lpn,
                startPoint = startStationCode,
                endpoint = endStationCode,
                define1 = taskModel.Udf01,
                define2 = taskModel.Udf02,
                dateTime = DateTime.Now,
                reqTime = DateTime.Now,
            };
            var jsonparm = JsonConvert.SerializeObject(upbody);
            HttpItemModel httpa = new HttpItemModel()
            {
                URL = url,//URL     必需
                Encoding = Encoding.UTF8,
                PostEncoding = Encoding.UTF8,
                Method = "post",
                ContentType = "application/json",//请求内容类型  
                Postdata = jsonparm,//Post数据  
                Timeout = 6000,//连接超时时间  
                Accept = "*/*",
            };
            var httpheperer = new HttpHelper();
            var responseValue = httpheperer.HttpPost(httpa);
            // Only a 200 status leads to parsing the body; any other status returns code "0" with
            // the raw response text as the message.
            if (responseValue.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var html = responseValue.Html;
                var adminBmsInfo = JsonConvert.DeserializeObject<WcsResponseModel>(html);

                //判断接口返回是否成功：code 为 1 成功，否则失败
                if (adminBmsInfo.code == "1")
                {
                    return adminBmsInfo;
                }
                else
                {
                    return new WcsResponseModel { code = "0", msg = adminBmsInfo.msg };
                }
            }
            else
            {
                return new WcsResponseModel { code = "0", msg = responseValue.Html };
            }
        }

        /// <summary>
        /// 堆垛机任务下发
        /// </summary>
        /// <param name="taskModel">任务实体</param>
        /// <param name="endPoint">目的地，货物放入的区域及编号</param>
        /// <param name="posCode">坐标，通过坐标编码计算得出</param>
        /// <param name="lane">巷道号</param>
        /// <param name="taskType">任务类型</param>
        /// <returns></returns>
        public WcsResult HG_IssueStackerToWCS(LogisticsTaskEntity taskModel, string endPoint, string posCode, string lane, TaskType taskType)
        {
            var url = "";
            // The URL lookup is keyed by interface name and the task's area; its failure message
            // is passed through as an "E" result, so no request is sent.
            var result = _utils.GetInterfaceConfigurationUrl("堆垛机任务下发", taskModel.AreaId);
            if (result.Successful)
            {
                url = result.Data;
            }
            else
            {
                return new WcsResult
                {
                    Sta = "E",
                    Msg = result.Msg
                };
            }
            // Unlike the conveyor body, reqTime is a formatted string and the define fields are
            // always empty. taskType is sent via enum ToString, so a defined value goes out as its
            // member name rather than a number.
            var upbody = new SendASRSTask()
            {
                taskId = taskModel.Id.ToString(),
                barCode = taskModel.Lpn,
                barCodeType = "1",
                posCode = posCode,
                channelCode = lane,
                endpoint = endPoint,
                taskType = taskType.ToString(),
                wareHouse = taskModel.AreaId.ToString(),
                define1 = "",
                define2 = "",
                reqTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            var jsonparm = JsonConvert.SerializeObject(upbody);
            HttpItemModel httpa = new HttpItemModel()
            {
                URL = url,//URL     必需
                Encoding = Encoding.UTF8,
                PostEncoding = Encoding.UTF8,
                Method = "post",
                ContentType = "application/json",//请求内容类型  
                Postdata = jsonparm,//Post数据  
                Timeout = 6000,//连接超时时间  
            };
            var httpheperer = new HttpHelper();
            var responseValue = httpheperer.HttpPost(httpa);
            // Results follow the same pattern as IssueConveyorToWCS but use Sta: only "S" from the
            // WCS counts as success, and every failure path is reported as "E".
            if (responseValue.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var html = responseValue.Html;
                var wcsResult = JsonConvert.DeserializeObject<WcsResult>(html);

                //判断接口返回是否成功：S 成功，否则失败
                if (wcsResult.Sta == "S")
                {
                    return wcsResult;
                }
                else
                {
                    return new WcsResult()
                    {
                        Sta = "E",
                        Msg = wcsResult.Msg
                    };
                }
            }
            else
            {
                return new WcsResult()
                {
                    Sta = "E",
                    Msg = responseValue.Html
                };
            }
        }

        /// <summary>
        /// 输送线任务下发
        /// </summary>
        /// <param name="taskModel">任务实体</param>
        /// <param name="startStaionCode">起始站点</param>
        /// <param name="endStationCode">目标站点</param>
        /// <param name="taskState">任务状态</param>
        /// <returns></returns>
        public WcsResult HG_IssueConveyorToWCS(LogisticsTaskEntity taskModel, string startStaionCode, string endStationCode, TaskState taskState)
        {
            var url = "";
            // Same lookup as the stacker call, but under the conveyor interface name. This route
            // does not read WmsConfig directly as IssueConveyorToWCS does.
            var result = _utils.GetInterfaceConfigurationUrl("输送线任务下发", taskModel.AreaId);
            if (result.Successful)
            {
                url = result.Data;
            }
            else
            {
                return new WcsResult
                {
                    Sta = "E",
                    Msg = result.Msg
                };
            }

            // This body carries only the task id, container barcode, stations and timestamps. The
            // taskState parameter is not placed in it.
            var upbody = new SendConveyorTask()
            {
                reqSource = "WMS",
                taskId = taskModel.Id.ToString(),
                barCode = taskModel.Lpn,
                startPoint = startStaionCode,
                endpoint = endStationCode,
                DateTime = DateTime.Now,
                reqTime = DateTime.Now,
            };

            var jsonparm = JsonConvert.SerializeObject(upbody);
            HttpItemModel httpa = new HttpItemModel()
            {
                URL = url,//URL     必需
                Encoding = Encoding.UTF8,
                PostEncoding = Encoding.UTF8,
                Method = "post",
                ContentType = "application/json",//请求内容类型  
                Postdata = jsonparm,//Post数据  
                Timeout = 6000,//连接超时时间  
            };
            var httpheperer = new HttpHelper();
            var responseValue = httpheperer.HttpPost(httpa);
            // Success and failure mapping is identical to HG_IssueStackerToWCS.
            if (responseValue.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var html = responseValue.Html;
                var wcsResult = JsonConvert.DeserializeObject<WcsResult>(html);

                //判断接口返回是否成功：S 成功，否则失败
                if (wcsResult.Sta == "S")
                {
                    return wcsResult;
                }
                else
                {
                    return new WcsResult()
                    {
                        Sta = "E",
                        Msg = wcsResult.Msg
                    };
                }
            }
            else
            {
                return new WcsResult()
                {
                    Sta = "E",
                    Msg = responseValue.Html
                };
            }
        }

        /// <summary>
        /// 获取库区可用空库位数
        /// </summary>
        /// <param name="zoneId"></param>
        /// <returns></returns>
        private int GetAvailableLocQty(int zoneId)
        {
            // Counts enabled inventory locations in the zone whose Lpn is an empty string and
            // whose TakeUpType is HasPallet.
            var locQty = _repositoryLocation.Find(m => m.ZoneId == zoneId && m.Enabled == Enabled.Enabled &&
                    m.Lpn == "" && m.TakeUpType == TakeUpType.HasPallet && m.LocationType == LocationType.Inventory)
                .ToList().Count();

            // First throws if the zone does not exist or is disabled, so the caller must pass an
            // enabled zone id.
            Domain.Zone.ZoneEntity zone = _repositoryZone.Find(m => m.Id == zoneId && m.Enabled == Enabled.Enabled).First();
            int reservedQty = zone.ReservedQty;
            // Counts distinct LPNs in enabled palletize records that target this zone and a lane
            // but have no location yet, so pallets already headed here are not counted as free
            // space twice.
            var getAlocQty = _repositoryPalletize.Find(m => m.ToZone == zoneId
                       && m.ToLane > 0 && (m.ToLoc == 0 || m.ToLoc == null) && m.Enabled == Enabled.Enabled)
               .ToList().Select(t => t.Lpn).Distinct().Count();

            // For example, 50 free locations, 5 reserved and 3 pending pallets give 42. The result
            // can go negative when reservations and pending pallets exceed free locations.
            var availableQty = locQty - reservedQty - getAlocQty;
            return availableQty;
        }

        /// <summary>
        /// 计算库区对物料的分配优先值，使同一物料均衡分布到不同巷道
        /// </summary>
        /// <param name="zoneId"></param>
        /// <param name="sku"></param>
        /// <returns></returns>
        private int GetSkuAvgLocQty(int zoneId, string sku)
        {
            // The first part repeats the availability formula of GetAvailableLocQty: free
            // locations minus zone reserved quantity minus distinct pending pallets.
            var locQty = _repositoryLocation.Find(m => m.ZoneId == zoneId && m.Enabled == Enabled.Enabled &&
                    m.Lpn == "" && m.TakeUpType == TakeUpType.HasPallet && m.LocationType == LocationType.Inventory)
                .ToList().Count();
            Domain.Zone.ZoneEntity zone = _repositoryZone.Find(m => m.Id == zoneId && m.Enabled == Enabled.Enabled).First();
            int reservedQty = zone.ReservedQty;
            var getAlocQty = _repositoryPalletize.Find(m => m.ToZone == zoneId
                       && m.ToLane > 0 && (m.ToLoc == 0 || m.ToLoc == null) && m.Enabled == Enabled.Enabled)
               .ToList().Select(t => t.Lpn).Distinct().Count();

            locQty = locQty - reservedQty - getAlocQty;
            // A zone with one or fewer available locations returns that raw figure, which keeps it
            // below the two bands set below as long as the SKU count stays under 9999.
            if (locQty > 1)
            {
                //获取有相同sku的库位数
                var skuQty = _repositoryLocation.Find(m => m.ZoneId == zoneId && m.Enabled == Enabled.Enabled &&
                    m.Lpn != "" && m.Sku == sku && m.LocationType == LocationType.Inventory)
                .ToList().Count();

                // Zones without the SKU map to 100000 plus availability, and zones with it map to
                // 10000 minus the SKU count, so every zone lacking the SKU scores above every zone
                // holding it. For example, 42 free and no SKU gives 100042, while 4 locations with
                // the SKU gives 9996 and 7 gives 9993. Among zones with the SKU, fewer existing
                // locations score higher, and among zones without it, more free space scores
                // higher.
                locQty = skuQty > 0 ? 10000 - skuQty : 100000 + locQty;
            }
            return locQty;
        }
    }
}
