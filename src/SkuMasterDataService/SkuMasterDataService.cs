/*
 * Application service for SKU master data: paged query, add, edit, update, soft delete, Excel
 * import and export, a special-storage dropdown and bulk flag updates, each wrapped in an
 * IResultModel. Delete and Update consult the repository's ExistsChild so a SKU still referenced
 * by special storage is not removed or renamed. Import passes spreadsheet rows through the add
 * model before the entity, so the blank-skipping conditions in MapperConfig apply at both steps.
 */
using AutoMapper;
using SysaTro.Lib.Data.Core.Linq;
using SysaTro.Lib.Data.Query;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Lib.Utils.Core;
using SysaTro.Lib.Utils.Core.Extensions;
using SysaTro.Lib.Utils.Core.Result;
using SysaTro.Module.Wms.Application.SkuMasterDataService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.SkuMasterData;
using SysaTro.Module.Wms.Domain.SkuMasterData.Models;
using SysaTro.Module.Wms.Domain.SpecialStorage;
using SysaTro.Module.Wms.Domain.SpecialStorage.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace SysaTro.Module.Wms.Application.SkuMasterDataService
{
	public class SkuMasterDataService : ISkuMasterDataService
	{
		private readonly IMapper _mapper;
		private readonly ISkuMasterDataRepository _repository;
		private readonly IExcelHandler _excelHandler;

		public SkuMasterDataService(IMapper mapper, ISkuMasterDataRepository repository, IExcelHandler excelHandler)
		{
			this._mapper = mapper;
			this._repository = repository;
			this._excelHandler = excelHandler;
		}

		public async Task<IResultModel> Query(SkuMasterDataQueryModel model)
		{
			// Object initializers assign in order, so Rows is awaited before model.TotalCount is
			// read and any count the repository writes onto the model during Query is picked up.
			var result = new QueryResultModel<SkuMasterDataEntity>
			{
				Rows = await this._repository.Query(model),
				Total = model.TotalCount
			};
			return ResultModel.Success(result);
		}


		public async Task<IResultModel> Add(SkuMasterDataAddModel model)
		{
			// Null or empty members of the add model are skipped by this map, so the new entity
			// keeps its own values for them.
			var entity = _mapper.Map<SkuMasterDataEntity>(model);
			var result = await _repository.AddAsync(entity);
			return ResultModel.Result(result);
		}
		public async Task<IResultModel> Delete(long id)
		{
			//删除料号时，检验料号下不能有料号的特殊存储数据
			if (await _repository.ExistsChild(id))
			{
				return ResultModel.Failed("该笔明细的料号、料号组，产品组存在于【特殊存储】中，请先删除【特殊存储】明细项！");
			}
			var result = await this._repository.SoftDeleteAsync(id);
			return ResultModel.Result(result);
		}
		public async Task<IResultModel> Edit(long id)
		{
			var entity = await _repository.GetAsync(id);
			if (entity == null)
				return ResultModel.NotExists;
			var model = _mapper.Map<SkuMasterDataUpdateModel>(entity);
			return ResultModel.Success(model);
		}
		public async Task<IResultModel> Update(SkuMasterDataUpdateModel model)
		{
			var entity = await _repository.GetAsync(model.Id);
			if (entity == null)
				return ResultModel.NotExists;
			// The special-storage check runs only when Sku changes; edits that keep the same Sku
			// are saved even if special storage references it.
			if (model.Sku != entity.Sku)
			{
                if (await _repository.ExistsChild(entity.Id))
                {
                    return ResultModel.Failed("该笔明细的料号、料号组，产品组存在于【特殊存储】中，请先删除【特殊存储】明细项！");
                }
            }
			// Maps onto the loaded entity with the unconditional update map, so every member of
			// the model, including nulls and empty strings, overwrites the stored value.
			_mapper.Map(model, entity);
			var result = await _repository.UpdateAsync(entity);
			return ResultModel.Result(result);
		}

		public async Task<IResultModel> Get(string code)
		{
			var entity = await _repository.Find(m => m.Sku == code).ToListAsync();
			if (entity != null)
			{
				// When no row has this Sku, FirstOrDefault yields null and the result is still a
				// success carrying null data.
				return ResultModel.Success(entity.FirstOrDefault());
			}
			return ResultModel.Failed(null);
		}

		public async Task<IResultModel> ExcelImport(ImportModel model)
		{
			try
			{
				// Only FilePath comes from the caller; the column and row settings are always 1, 3
				// and 4, whatever the caller sent.
				var importmodel = new ImportModel()
				{
					FilePath = model.FilePath,
					DataColStart = 1,
					RowProperty = 3,
					DataRowStart = 4
				};

				var list = new List<SkuMasterDataImportDto>();
				// The handler's return value is cast to List, so any other collection type throws
				// here and the catch below turns it into a failed result.
				list = (List<SkuMasterDataImportDto>)_excelHandler.Import(importmodel, list);
				if (list.Any())
				{
					// Two-step map: with import DTO to add model, empty cells keep add-model
					// defaults such as Abc B and QcType Pass; with add model to entity,
					// empty-string defaults leave the entity's values.
					var skuMasterDatas = _mapper.Map<IEnumerable<SkuMasterDataAddModel>>(list).ToList();
					var skuMasterDataEntitys = _mapper.Map<IEnumerable<SkuMasterDataEntity>>(skuMasterDatas).ToList();
					await _repository.AddAsync(skuMasterDataEntitys);
					return ResultModel.Success();
				}
				// Reached when the sheet yields no data rows.
				return ResultModel.Failed("导入失败，请检查导入数据");
			}
			catch (Exception ex)
			{
				// Any exception from reading, mapping or saving is returned as a failure carrying
				// only its message.
				return ResultModel.Failed(ex.Message);
			}
		}

        /// <summary>
        /// 查询【料号】【特殊存储】下拉框列表
        /// 料号管理中特殊存储的特殊料级别数据
        /// </summary>
        /// <returns></returns>

        public async Task<IResultModel> SelectSpecialList()
        {
            var response = await this._repository.QuerySpecial();
            var result = response.Select(m => new OptionResultModel
            {
                Label = m.SkuName,
                //如果产品组为空，就取物料组，如果物料组为空，就取物料编码
                Value = StringExtensions.NotNull(m.ProductGroup) ? m.ProductGroup : StringExtensions.NotNull(m.SkuGroup) ? m.SkuGroup : m.Sku ,
                Data = m.Id
            })
                .DistinctBy(p => p.Value)
                .OrderBy(o => o.Value)
                .ToList();
            return ResultModel.Success(result);
        }

        public async Task<IResultModel<ExcelExportResultModel>> Export(SkuMasterDataQueryModel model)
        {
            var result = new ResultModel<ExcelExportResultModel>();
            // The repository query runs before IsOutOfExportCountLimit is read, so a request over
            // the limit still executes the full query before failing.
            var list = await this._repository.Query(model);
            if (model.IsOutOfExportCountLimit)
            {
                return result.Failed($"导出数据不能超过{model.ExportCountLimit}条");
            }
            return result.Success(this._excelHandler.Export(model.Export, list));
        }

		public async Task<IResultModel> SelectInReport(SkuMasterDataUpdateReport skuMasterDataUpdateReport)
		{
			if (skuMasterDataUpdateReport == null)
			{
				return ResultModel.Failed("实体为空");
			}
			// Updates MessageIn in bulk on every row whose Id is in Ids, without loading entities;
			// an empty Ids list matches no rows.
			var result = await _repository.Find(m => skuMasterDataUpdateReport.Ids.Contains(m.Id)).UpdateAsync(it => new SkuMasterDataEntity()
			{
				MessageIn = skuMasterDataUpdateReport.yesOrNo

			}, true);
			return ResultModel.Success(result);
		}

		public async Task<IResultModel> SelectOutReport(SkuMasterDataUpdateReport skuMasterDataUpdateReport)
		{
			if (skuMasterDataUpdateReport == null)
			{
				return ResultModel.Failed("实体为空");
			}
			// Same bulk pattern as SelectInReport, but writes MessageOut.
			var result = await _repository.Find(m => skuMasterDataUpdateReport.Ids.Contains(m.Id)).UpdateAsync(it => new SkuMasterDataEntity()
			{
				MessageOut = skuMasterDataUpdateReport.yesOrNo

			}, true);
			return ResultModel.Success(result);
		}

		public async Task<IResultModel> SelectEffDateReport(SkuMasterDataUpdateDateReport skuMasterDataUpdateReport)
		{
			if (skuMasterDataUpdateReport == null)
			{
				return ResultModel.Failed("实体为空");
			}
			// Same bulk pattern, writing startDate into ExpirationTime for the listed Ids.
			var result = await _repository.Find(m => skuMasterDataUpdateReport.Ids.Contains(m.Id)).UpdateAsync(it => new SkuMasterDataEntity()
			{
				ExpirationTime = skuMasterDataUpdateReport.startDate

			}, true);
			return ResultModel.Success(result);
		}
	}
}
