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

        /// <summary>
        /// Collects contiguous free inner slots starting from the end nearest the model slot. A
        /// slot counts as free when its Lpn is "" and it takes one natural position.
        /// </summary>
        public List<LocationEntity> FindInsideEmptyLocations(LocationEntity model, IList<LocationEntity> insideLocations)
        {
            var ablesLocations = new List<LocationEntity>();
            // An empty input returns an empty list instead of calling Max or Min, which would
            // throw on an empty sequence.
            if (insideLocations.Count > 0)
            {
                int toprow = insideLocations.Select(t => t.Row).Max();
                int lowrow = insideLocations.Select(t => t.Row).Min();

                // When the model is above every inner row, rows are walked from the highest down;
                // when it is below, from the lowest up. When it lies between, the caller's order
                // is kept.
                if (model.Row > toprow)
                {
                    insideLocations = insideLocations.OrderByDescending(t => t.Row).ToList();
                }
                if (model.Row < lowrow)
                {
                    insideLocations = insideLocations.OrderBy(t => t.Row).ToList();
                }



                for (int i = 0; i < insideLocations.Count; i++)
                {
                    if (i < insideLocations.Count - 1)
                    {

                        // A free slot followed by an occupied one ends the run, because any slot
                        // beyond it would not be contiguous.
                        if (insideLocations[i].Lpn == "" && insideLocations[i].TakeUpType == TakeUpType.占一个自然位 && insideLocations[i + 1].Lpn != "")
                        {
                            //表示该位置合适，并且不能再添加了，否则为非连续
                            ablesLocations.Add(insideLocations[i]);
                            break;
                        }
                        else if (insideLocations[i].Lpn == "" && insideLocations[i].TakeUpType == TakeUpType.占一个自然位 && insideLocations[i + 1].Lpn == "")
                        {
                            // A free slot followed by another free slot is added, and the scan
                            // continues.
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
                        // The last slot has no neighbour, so it is added whenever it is free.
                        if (insideLocations[i].Lpn == "" && insideLocations[i].TakeUpType == TakeUpType.占一个自然位)
                        {
                            ablesLocations.Add(insideLocations[i]);//可添加，长度是否满足
                        }
                    }
                }


            }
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

            // The task Id is sent as TaskNo. SendTime uses the local clock and the current
            // culture's default format.
            var send = new { TaskNo = taskModel.Id, CancelReason = "", Remark = "", SendTime = DateTime.Now.ToString() };
            var json = JsonConvert.SerializeObject(send);
            var interfaceCfgUrlResult = _utils.GetInterfaceConfigurationUrl("任务取消", taskModel.AreaId);
            string Url;
            if (interfaceCfgUrlResult.Successful)
            {
                Url = interfaceCfgUrlResult.Data;
            }
            else
            {
                // A missing interface configuration for "任务取消" in this area fails before any
                // request is sent.
                return ResultModel.Failed(interfaceCfgUrlResult.Msg);
            }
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
            // The URL, payload and raw response are logged at debug level only.
            _logger.LogDebug($"任务取消接口--{Url}\r\n{json}\r\n{result?.ToString()}");
            // Callers receive null on every path after the POST, whatever the response, so they
            // must treat null as the normal result.
            return null;
        }
        #endregion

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

        public class ExistenceLoc
        {
            public int Id { get; set; }
            public string StationCode { get; set; }
            public LocationType LocationType { get; set; }

        }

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
