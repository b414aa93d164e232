/*
 * Handles create, read, update, soft-delete, lookup by code and Excel import for storer master
 * data on top of a repository, using the AutoMapper maps to move between view models and entities.
 * Edit and Update both load the entity by id first and return the not-exists result when it is
 * missing. Update copies the model onto that loaded entity, so the repository saves the same
 * instance. ExcelImport reads rows with a fixed sheet layout, passes them through the
 * import-to-add and add-to-entity maps, and saves them in one batch. The account and
 * data-permission methods forward straight to the utility service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Lib.Utils.Core.Extensions;
using SysaTro.Module.Cms.Application.AccountDataPermissionService.ViewModels;
using SysaTro.Module.Cms.Domain.Account.Models;
using SysaTro.Module.Cms.Domain.AccountDataPermission.Models;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Application.StorerMasterDataService.ViewModels;
using SysaTro.Module.Wms.Domain.StorerMasterData;
using SysaTro.Module.Wms.Domain.StorerMasterData.Models;

namespace SysaTro.Module.Wms.Application.StorerMasterDataService
{
    /// <summary>
    /// 贸易伙伴服务接口实现层
    ///</summary>
    public class StorerMasterDataService : IStorerMasterDataService
    {
        private readonly IMapper _mapper;
        private readonly IStorerMasterDataRepository _repository;
        private readonly IUtilsService _utilsService;
        private readonly IExcelHandler _excelHandler;

        public StorerMasterDataService(IMapper mapper, IStorerMasterDataRepository repository, IExcelHandler excelHandler, IUtilsService utilsService)
        {
            _mapper = mapper;
            _repository = repository;
           _excelHandler = excelHandler;
            _utilsService = utilsService;
        }

        /// <summary>
        /// 列表查询
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Query(StorerMasterDataQueryModel model)
        {
            QueryResultModel<StorerMasterDataEntity> result = new QueryResultModel<StorerMasterDataEntity>();
            result.Rows = await _repository.Query(model);
            // Total is read from the query model's TotalCount after the repository query has run,
            // not counted from the returned rows.
            result.Total = model.TotalCount;
            return ResultModel.Success(result);
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Add(StorerMasterDataAddModel model)
        {
            // The add map skips null and empty-string members, so those entity fields keep their
            // own defaults.
            var entity = _mapper.Map<StorerMasterDataEntity>(model);

            var result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 根据id删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<IResultModel> Delete(long id)
        {
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 获取编辑的详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            // A missing id returns the not-exists result instead of mapping a null entity.
            if (entity == null) return ResultModel.NotExists;
            // The update model is returned so the caller gets the Id together with every editable
            // field.
            var model = _mapper.Map<StorerMasterDataUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Update(StorerMasterDataUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;

            // Mapping into the loaded entity keeps the values of any entity members the update
            // model does not carry. This map has no condition, so nulls and empty strings in the
            // model overwrite stored values.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);

            return ResultModel.Result(result);
        }

        /// <summary>
        /// 根据编码获取
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public async Task<IResultModel> Get(string code)
        {
            // ToListAsync returns a list even when nothing matches, so an unknown code is detected
            // by an empty list and returns a failure; duplicate codes
            // return only the first match.
            var entity = await _repository.Find(m => m.StorerKey == code).ToListAsync();
            if (entity.Any())
            {
                return ResultModel.Success(entity.FirstOrDefault()!);
            }
            else
            {
                return ResultModel.Failed();
            }
        }
        /// <summary>
        ///  从excel导入数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> ExcelImport(ImportModel model)
        {
            try
            {
                // The caller's layout settings are dropped and only its file path is kept, with
                // fixed values of RowProperty 3, data from row 4 and column 1.
                ImportModel importmodel = new ImportModel()
                {
                    FilePath = model.FilePath,
                    DataColStart = 1,
                    RowProperty = 3,
                    DataRowStart = 4
                };

                // 从Excel中读取数据
                var datalist = new List<StorerMasterDataImportDto>();
                // The handler's result is cast to List, and any cast failure is turned into a
                // failed result by the catch block.
                datalist = (List<StorerMasterDataImportDto>)_excelHandler.Import(importmodel, datalist);

                //导入数据
                if (datalist.Any())
                {
                    // Rows go through the add model first so both conditional maps apply before
                    // the entities are built. The List casts rely on AutoMapper producing a List
                    // for an IEnumerable destination.
                    var storerMasterDatas = (List<StorerMasterDataAddModel>)_mapper.Map<IEnumerable<StorerMasterDataAddModel>>(datalist);
                    var storerMasterDataEntitys = (List<StorerMasterDataEntity>)_mapper.Map<IEnumerable<StorerMasterDataEntity>>(storerMasterDatas);
                    // All imported rows are saved in a single repository call.
                    await _repository.AddAsync(storerMasterDataEntitys);
                    return ResultModel.Success();
                }
                // A sheet with no data rows gives this failure message instead of an exception.
                return ResultModel.Failed("导入失败，请检查导入数据");
            }
            catch (Exception ex)
            {
                // Any exception from reading, mapping or saving becomes a failed result carrying
                // its message.
                return ResultModel.Failed(ex.Message);
            }
        }

        /// <summary>
        /// 获取贸易伙伴
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> GetStorerList(StorerMasterDataQueryModel model)
        {
            // Paging is turned off and the type is forced to customer, whatever the caller sent.
            model.IsPaging = false;
            model.StorerType = Domain.StorerMasterData.StorerType.Customer;
            var all = await _repository.Query(model);
            // Labels take the form key(short name). Duplicate keys keep their first occurrence,
            // and the options are then sorted by key. Example: rows A01(X), A01(Y), A00(Z) give
            // A00(Z), A01(X).
            var result = all.Select(m => new OptionResultModel()
            {
                Label = m.StorerKey + "(" + m.CompanyShortNme + ")",
                Value = m.StorerKey,
                Data = m.StorerKey
            }).DistinctBy(p => p.Value).OrderBy(o => o.Value).ToList();
            return ResultModel.Success(result);
        }


        /// <summary>
        /// 查询账户数据权限绑定情况
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> QueryBindDataPermissions(AccountDataPermissionQueryModel model)
        {
            // The account and permission calls pass their arguments unchanged to the utility
            // service and return its result.
            return await _utilsService.QueryBindDataPermissions(model);
        }


        public async Task<IResultModel> GetAccount(AccountQueryModel model, AccountType type)
        {
            return await _utilsService.GetAccount(model, type);
        }

        /// <summary>
        /// 账户数据权限绑定
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> BindDataPermissions(AccountDataPermissionAddModel model)
        {
            return await _utilsService.BindDataPermissions(model);
        }
    }
}
