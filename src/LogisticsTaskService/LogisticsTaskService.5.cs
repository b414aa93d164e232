using AutoMapper;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Domain;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.Area.Models;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Facility;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.Inventory.Models;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Domain.Location.Models;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;
using SysaTro.Module.Wms.Domain.Wcs.Enums;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using SysaTro.Module.Wms.Domain.Warehouse;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.LogisticsTaskService
{
    /// <summary>
    /// 任务表-应用服务
    /// </summary>
    public partial class LogisticsTaskService
    {

        /// <summary>
        /// 堆垛机任务下发    1.入库 2.出库 3.移库
        /// </summary>
        /// <returns></returns>
        public async Task<WcsResponseModel> IssueStackerToWCS(LogisticsTaskEntity taskModel, TaskState taskState, string startLocation, string endLocation, TaskType taskType)
        {
            // This stays an empty entity unless LocEnd is set, so endPoint is then the empty
            // entity's StationCode.
            LocationEntity endStation = new LocationEntity();
            string url = "";
            var interfaceCfgUrlResult = _utils.GetInterfaceConfigurationUrl("堆垛机任务下发", taskModel.AreaId);
            if (interfaceCfgUrlResult.Successful)
            {
                url = interfaceCfgUrlResult.Data;
            }
            else
            {
                // When no URL is configured for this interface and area, nothing is sent and code
                // "0" carries the reason.
                return new WcsResponseModel() { code = "0", msg = interfaceCfgUrlResult.Msg };
            }

            // Each code must be at least 6 characters. Three 2-digit fields become a dash-joined
            // form without leading zeros, e.g. "010203" becomes "1-2-3" and "100305" becomes
            // "10-3-5". A field of "00" becomes empty, e.g. "000102" becomes "-1-2".
            string startStation = startLocation.Substring(0, 2).TrimStart('0') + '-' + startLocation.Substring(2, 2).TrimStart('0') + '-' + startLocation.Substring(4, 2).TrimStart('0');
            string ToStation = endLocation.Substring(0, 2).TrimStart('0') + '-' + endLocation.Substring(2, 2).TrimStart('0') + '-' + endLocation.Substring(4, 2).TrimStart('0');

            // channelCode comes from the crane's own lane, so a DoDevice with no matching crane is
            // rejected before sending.
            FacilityEntity facility = await _facilityRepository.GetAsync((taskModel.DoDevice).ToLong());
            if (facility == null)
            {
                return new WcsResponseModel() { code = "0", msg = $"执行设备ID【{taskModel.DoDevice.ToString()}】未找到对应堆垛机设备" };
            }

            // The final end point is looked up only when LocEnd is set. Its value must parse as a
            // location Id.
            if (!string.IsNullOrEmpty(taskModel.LocEnd))
            {
                endStation = await _repositoryLocation.GetAsync(taskModel.LocEnd.ToDecimal());
            }

            SendStackerTaskModel send = new SendStackerTaskModel
            {
                reqSource = "WMS",
                taskId = taskModel.Id.ToString(),
                refTaskId = taskModel.RefTaskId,
                containerCode = taskModel.Lpn,
                containerType = taskModel.ContainerType,
                taskState = taskState.ToInt().ToString(),
                posCode = startStation,
                channelCode = facility.Lane.ToString(),
                targetPos = ToStation,
                taskType = taskType.ToInt().ToString(),
                priorityLevel = taskModel.Priority.ToString(),
                wareHouse = taskModel.AreaId.ToString(),
                endPoint = endStation == null ? "" : endStation.StationCode,
                define1 = taskModel.Udf01,
                define2 = taskModel.Udf02
            };

            string json = JsonConvert.SerializeObject(send);
            HttpItemModel httpitem = new HttpItemModel
            {
                URL = url,
                @Encoding = Encoding.UTF8,
                PostEncoding = Encoding.UTF8,
                Method = "post",
                ContentType = "application/json",
                Postdata = json.ToString(),
                Timeout = 6000,
                Accept = "*/*"
            };

            HttpHelper httphelper = new HttpHelper();
            // This is a synchronous call with a 6000 timeout, inside an async method.
            var result = httphelper.HttpPost(httpitem);

            //返回
            if (result.StatusCode == HttpStatusCode.OK)
            {
                var html = result.Html;
                WcsResponseModel resu = JsonConvert.DeserializeObject<WcsResponseModel>(html);

                // Only code "1" is passed through. Every other reply is reduced to code "0" with
                // the reply's message.
                if (resu.code == "1")
                {
                    return resu;
                }
                else
                {
                    return new WcsResponseModel() { code = "0", msg = resu.msg };
                }
            }
            else
            {
                // On a non-OK HTTP status, the response body becomes the error message.
                return new WcsResponseModel() { code = "0", msg = result.Html };
            }
        }
    }
}
