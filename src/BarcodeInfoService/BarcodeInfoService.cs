/*
 * Handles barcode info (LPN) records with straight create, read, update and delete: the query goes
 * through the repository, add and update map through AutoMapper, and delete is a soft delete.
 * Unlike the area service, ids are long, delete runs no child check, and update is a single
 * repository call with no unit of work.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Module.Wms.Domain.BarcodeInfo;
using SysaTro.Module.Wms.Domain.BarcodeInfo.Models;
using SysaTro.Module.Wms.Application.BarcodeInfoService.ViewModels;

namespace SysaTro.Module.Wms.Application.BarcodeInfoService
{
	public class BarcodeInfoService : IBarcodeInfoService
	{
		private readonly IMapper _mapper;
		private readonly IBarcodeInfoRepository _repository;
		public BarcodeInfoService(IMapper mapper, IBarcodeInfoRepository repository)
		{
			_mapper = mapper;
			_repository = repository;
		}

		/// <summary>
		/// 查询
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public async Task<IResultModel> Query(BarcodeInfoQueryModel model)
		{
			// As in the area query, Rows is awaited before Total reads model.TotalCount.
			var result = new QueryResultModel<BarcodeInfoEntity>
			{
				Rows = await _repository.Query(model),
				Total = model.TotalCount
			};

			return ResultModel.Success(result);
		}

		/// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Add(BarcodeInfoAddModel model)
		{
			var entity = _mapper.Map<BarcodeInfoEntity>(model);

			var result = await _repository.AddAsync(entity);

			return ResultModel.Result(result);
		}

		/// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        public async Task<IResultModel> Delete(long id)
		{
			// No dependency check runs first; the result of the soft delete is returned as it is.
			var result = await _repository.SoftDeleteAsync(id);

			return ResultModel.Result(result);
		}

		/// <summary>
        ///  编辑界面查询
        /// </summary>
        /// <returns></returns>
        public async Task<IResultModel> Edit(long id)
		{
			var entity = await _repository.GetAsync(id);
			// A missing id returns NotExists before any mapping is done.
			if (entity == null) return ResultModel.NotExists;

			var model = _mapper.Map<BarcodeInfoUpdateModel>(entity);

			return ResultModel.Success(model);
		}

		/// <summary>
        ///  更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Update(BarcodeInfoUpdateModel model)
		{
			var entity = await _repository.GetAsync(model.Id);
			if (entity == null) return ResultModel.NotExists;

			// Mapping the update model onto the loaded entity copies every member, null strings
			// included, because this map has no condition.
			_mapper.Map(model, entity);

			var result = await _repository.UpdateAsync(entity);

			return ResultModel.Result(result);
		}
	}
}
