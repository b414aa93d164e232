/*
 * Serves warehouse area (库区) records: query, add, soft delete, load for edit, update, lookup and a
 * dropdown list. Data-permission and account calls are passed straight to IUtilsService. Entities
 * move between view models and AreaEntity through AutoMapper, using the maps in MapperConfig. Only
 * Update opens a unit of work, because a change of area type must also rewrite the type on the
 * area's locations, and it commits only when both writes succeed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Utils.Core.Extensions;
using SysaTro.Module.Wms.Application.AreaService.ViewModels;
using SysaTro.Module.Wms.Domain.Area;
using SysaTro.Module.Wms.Domain.Area.Models;
using SysaTro.Module.Cms.Domain.AccountDataPermission.Models;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Module.Cms.Domain.Account.Models;
using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Domain.Location;
using SysaTro.Module.Wms.Infrastructure.Repositories;
using SysaTro.Lib.Data.Core;

namespace SysaTro.Module.Wms.Application.AreaService
{
	public class AreaService : IAreaService
	{
		private readonly IMapper _mapper;
		private readonly IAreaRepository _repository;
		private readonly IUtilsService _utilsService;
		private readonly ILocationRepository _locationRepository;
		private readonly WmsDbContext _dbContext;

		public AreaService(IMapper mapper, IAreaRepository repository, IUtilsService utilsService, WmsDbContext dbContext, ILocationRepository locationRepository)
		{
			_mapper = mapper;
			_repository = repository;
			_utilsService = utilsService;
			_dbContext = dbContext;
			_locationRepository = locationRepository;
		}

		/// <summary>
		/// 库区查询
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public async Task<IResultModel> Query(AreaQueryModel model)
		{
			// Rows is assigned before Total is read, so Total gets whatever count the repository
			// leaves in model.TotalCount during the query.
			var result = new QueryResultModel<AreaEntity>
			{
				Rows = await _repository.Query(model),
				Total = model.TotalCount
			};

			return ResultModel.Success(result);
		}

		/// <summary>
        /// 库区添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Add(AreaAddModel model)
		{
			var entity = _mapper.Map<AreaEntity>(model);

			var result = await _repository.AddAsync(entity);

			return ResultModel.Result(result);
		}

		/// <summary>
        /// 库区删除
        /// </summary>
        /// <returns></returns>
        public async Task<IResultModel> Delete(int id)
		{
			// Deletion is refused while the area still has child detail rows, and the message asks
			// for the storage-zone details to be deleted first; otherwise the row is soft-deleted.
			if (await _repository.ExistsChild(id))
				return ResultModel.Failed("该库区存在储区明细，请先删除储区明细！");
			var result = await _repository.SoftDeleteAsync(id);

			return ResultModel.Result(result);
		}

		/// <summary>
        ///  库区编辑界面查询
        /// </summary>
        /// <returns></returns>
        public async Task<IResultModel> Edit(int id)
		{
			var entity = await _repository.GetAsync(id);
			if (entity == null) return ResultModel.NotExists;

			var model = _mapper.Map<AreaUpdateModel>(entity);

			return ResultModel.Success(model);
		}

		/// <summary>
        ///  库区更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Update(AreaUpdateModel model)
		{
			var result = true;
			var entity = await _repository.GetAsync(model.Id);
			if (entity == null) return ResultModel.NotExists;

			// The old type must be captured before Map, because Map overwrites entity.AreaType
			// with the incoming value.
			var _oldAreaType = entity.AreaType;
			_mapper.Map(model, entity);
			var uow = _dbContext.NewUnitOfWork();
			try
			{
				// Locations in this area are bulk-updated only when the type actually changes;
				// because && short-circuits, a failed location update skips the area update.
				if (_oldAreaType != model.AreaType)
				{
					result = result && await _locationRepository.Find(m => m.AreaId == entity.Id).UseUow(uow).UpdateAsync(u=> new LocationEntity { AreaType = model.AreaType });
				}
				result = result && await _repository.UpdateAsync(entity, uow);
				// Commit runs only when every step succeeded; otherwise the unit of work is
				// disposed in finally without a Commit.
				if (result)
				{
					uow.Commit();
				}
				return ResultModel.Result(result);
			}
			finally
			{
				uow?.Dispose();
			}
		}

		/// <summary>
        ///  查询库区
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
		public async Task<IResultModel> Get(int id)
		{
			// An id of 0 returns success with no data, and an unknown id returns Failed rather
			// than NotExists as Edit does.
			if (id == 0)
			{
				return ResultModel.Success();
			}
			var entity = await _repository.GetAsync(id);

			if (entity is not null)
			{
				return ResultModel.Success(entity);
			}
			else
				return ResultModel.Failed();
		}

		/// <summary>
		/// 库区下拉列表
		/// </summary>
		/// <param name="model">参数模型</param>
		/// <returns></returns>
		public async Task<IResultModel> GetAreaList(AreaQueryModel model)
		{
			var all = await _repository.QueryAll(model);

			// Each option is labelled code(name), so code A01 and name Cold give "A01(Cold)";
			// DistinctBy keeps the first row for each Id, and the list is sorted by Id ascending.
			var result = all.Select(m => new OptionResultModel
				{
					Label = m.AreaCode + "(" + m.AreaName + ")",
					Value = m.Id,
					Data = m.Id
				}).DistinctBy(p => p.Value)
				.OrderBy(o => o.Value)
				.ToList();

			return ResultModel.Success(result);
		}

		/// <summary>
		/// 查询绑定
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public async Task<IResultModel> QueryBindDataPermissions(AccountDataPermissionQueryModel model)
		{
			return await _utilsService.QueryBindDataPermissions(model);
		}

		/// <summary>
		/// 查询账户
		/// </summary>
		/// <param name="model"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public async Task<IResultModel> GetAccount(AccountQueryModel model, AccountType type)
		{
			return await _utilsService.GetAccount(model, type);
		}

		/// <summary>
		/// 绑定数据权限
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public async Task<IResultModel> BindDataPermissions(Cms.Application.AccountDataPermissionService.ViewModels.AccountDataPermissionAddModel model)
		{
			return await _utilsService.BindDataPermissions(model);
		}
	}
}
