/*
 * Handles message log records: paged queries, adding, soft deletion, loading and saving edits,
 * Excel export, a display timeline for one message number, and re-posting a logged entity to an
 * upstream interface. Each method works through the repository and the AutoMapper maps registered
 * for this module, and wraps its outcome in a result model. Edit, Update and the retry first load
 * the entity by id and return NotExists when it is absent. The retry reads its target URL from the
 * utils service and posts JSON synchronously through HttpHelper.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Cms.Application.AdminService.Models;
using SysaTro.Module.Cms.Application.AdminService.ViewModels;
using SysaTro.Module.Cms.Domain;
using SysaTro.Module.Cms.Infrastructure;

namespace SysaTro.Module.Wms.Application.MessageLogService
{
    using SysaTro.Module.Wms.Domain.MessageLog.Models;
    using SysaTro.Module.Wms.Application.MessageLogService.ViewModels;
    using SysaTro.Module.Wms.Domain.MessageLog;
    using System.Threading.Tasks;
    using SysaTro.Lib.Utils.Core.Result;
    using SysaTro.Lib.Excel.Abstractions;
    using SysaTro.Module.Wms.Infrastructure;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using SysaTro.Module.Wms.Application.Core;

    /// <summary>
    /// 报文日志服务
    /// </summary>
    public class MessageLogService : IMessageLogService
    {
        /// <summary>
        /// 映射服务
        /// </summary>
        private readonly IMapper _mapper;
        /// <summary>
        /// 工具服务
        /// </summary>
        private readonly IUtilsService _utils;
        /// <summary>
        /// 系统配置仓库
        /// </summary>
        private readonly IConfigProvider _configProvider;
        /// <summary>
        /// 报文日志仓储
        /// </summary>
        private readonly IMessageLogRepository _repository;
        /// <summary>
        /// Excel助手
        /// </summary>
        private readonly IExcelHandler _excelHandler;

        /// <summary>
        /// WMS配置
        /// </summary>
        private WmsConfig wmsConfig;

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="mapper"></param>
        /// <param name="repository"></param>
        /// <param name="excelHandler"></param>
        /// <param name="configProvider"></param>
        public MessageLogService(IMapper mapper, IConfigProvider configProvider, IMessageLogRepository repository, IExcelHandler excelHandler, IUtilsService utils)
        {
            _mapper = mapper;
            _configProvider = configProvider;
            _repository = repository;
            _excelHandler = excelHandler;
            // The WMS configuration is read once here and held for the life of this service
            // instance.
            wmsConfig = _configProvider.Get<WmsConfig>();
            _utils = utils;
        }
        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="model">查询模型</param>
        /// <returns></returns>
        public async Task<IResultModel> Query(MessageLogQueryModel model)
        {
            //查询数据
            var result = new QueryResultModel<MessageLogEntity>
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            // Object initializer assignments run in order, so Total is read only after the
            // repository query has been awaited and picks up any count that the query sets on the
            // model.
            return ResultModel.Success(result);
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model">新增报文日志视图模型</param>
        /// <returns></returns>
        public async Task<IResultModel> Add(MessageLogAddModel model)
        {
            // The add map skips null and empty source values, so entity members with no matching
            // input keep their defaults.
            var entity = _mapper.Map<MessageLogEntity>(model);
            var result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }


        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns></returns>
        public async Task<IResultModel> Delete(long id)
        {
            // Marks the record as deleted through the repository rather than removing the row.
            return ResultModel.Result(await _repository.SoftDeleteAsync(id));
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns></returns>
        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;
            // Returns the stored values as an update model so that a form can be filled for
            // editing.
            var model = _mapper.Map<MessageLogUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model">修改报文日志视图模型</param>
        /// <returns></returns>
        public async Task<IResultModel> Update(MessageLogUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;
            // Maps onto the tracked entity instance instead of creating a new one, so members that
            // the update model does not carry are kept.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 导出报文日志
        /// </summary>
        /// <param name="model">导出条件模型</param>
        public async Task<IResultModel<ExcelExportResultModel>> ExportLocation(MessageLogQueryModel model)
        {
            var result = new ResultModel<ExcelExportResultModel>();
            // The query runs before the limit check, so any count that it sets on the model is
            // available to IsOutOfExportCountLimit.
            var entity = await _repository.Query(model);
            if (model.IsOutOfExportCountLimit)
            {
                return result.Failed($"导出数据不能超过{model.ExportCountLimit}条");
            }
            // The export uses the column definitions carried in model.Export and the rows that
            // have just been queried.
            return result.Success(_excelHandler.Export<MessageLogEntity>(model.Export, entity), "success");
        }

        /// <summary>
        /// 获取最近接口调用轨迹 
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> GetMessageLogInfo(MessageLogFormQueryModel model)
        {
            // An empty message number returns success with no data, and the repository is not
            // queried.
            if (string.IsNullOrEmpty(model.MessageNo)) return ResultModel.Success();
            var result = new List<MessageLogFormModel>();
            //获取报文轨迹
            var messageLogResult = await _repository.GetMessageLogInfo(model);
            // When no records come back, the loop is skipped and an empty list is returned as a
            // successful result.
            if (messageLogResult.Count > 0)
            {
                for (int i = 0; i < messageLogResult.Count; i++)
                {
                    var item = new MessageLogFormModel();
                    item.content = messageLogResult[i].ResultMesssage;
                    item.timestamp = messageLogResult[i].CreatedTime;
                    // Every entry gets the same fixed display values, so only the content and the
                    // timestamp differ from one entry to the next.
                    item.size = "large";
                    item.type = "primary";
                    item.color = "#0bbd87";
                    item.active = false;
                    result.Add(item);
                }
            }
            return ResultModel.Success(result);

        }

        /// <summary>
        /// 重新请求上位WMS组盘接口
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> ErrorTaskRetry(MessageLogUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;

            // The URL is looked up by interface name, and when the lookup fails its message is
            // returned directly as the failure.
            IResultModel<string> interfaceCfgUrlResult = _utils.GetInterfaceConfigurationUrl("上位组盘", 0);
            string url = "";
            if (interfaceCfgUrlResult.Successful)
            {
                url = interfaceCfgUrlResult.Data;
            }
            else
            {
                return ResultModel.Failed(interfaceCfgUrlResult.Msg);
            }

            // The whole stored entity is serialized as the request body, not the incoming model,
            // so only the Id of the model matters here.
            string json = JsonConvert.SerializeObject(entity);

            HttpItemModel itemin = new HttpItemModel();
            itemin.URL = url;//URL必需写  
            itemin.Encoding = Encoding.UTF8;
            itemin.PostEncoding = Encoding.UTF8;
            itemin.Method = "post";
            itemin.ContentType = "application/json";
            itemin.Postdata = json;
            // The request is sent synchronously through HttpHelper with this timeout value.
            itemin.Timeout = 5000;

            var ht = new Lib.Utils.Core.Helpers.HttpHelper();
            //返回对象 
            HttpResultModel result = ht.HttpPost(itemin); //提交请求返回对象

            //请求成功
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                string html = result.Html;  //返回Html  
                // The response body is parsed as a JSON object that must carry "code" and "msg"
                // properties.
                JObject resu = JObject.Parse(html);

                string code = resu["code"].ToString();
                string msg = resu["msg"].ToString();
                //1表示成功
                if (code == "1")
                {
                    return ResultModel.Success();
                }
                else
                {
                    return ResultModel.Failed("接口异常：" + msg);
                }
            }
            else
            {
                // For any status other than 200 OK, the raw response body is put in the failure
                // message.
                return ResultModel.Failed("接口异常：" + result.Html);
            }

        }

    }
}
