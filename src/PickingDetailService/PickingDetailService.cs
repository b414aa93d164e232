/*
 * Application service for picking detail records. Each call goes through the injected repository
 * and wraps the outcome in a result model. Add and Update convert between view models and the
 * entity with the maps registered in MapperConfig. Edit and Update look the entity up by id first
 * and return NotExists when it is missing.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Application.PickingDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.PickingDetail;
using SysaTro.Module.Wms.Domain.PickingDetail.Models;

namespace SysaTro.Module.Wms.Application.PickingDetailService
{
  public class  PickingDetailService : IPickingDetailService
  {
    private readonly IMapper _mapper;
    
    private readonly IPickingDetailRepository _repository;
    
    public  PickingDetailService(IMapper mapper, IPickingDetailRepository repository)
    {
      _mapper = mapper;
      _repository = repository;
    }
    
    /// <summary>
    /// Total is read from model.TotalCount only after the repository query has been awaited, so any
    /// count set on the model during the query is picked up.
    /// </summary>
    public async Task<IResultModel> Query(PickingDetailQueryModel model)
    {
      var result = new QueryResultModel<PickingDetailEntity>
      {
        Rows = await _repository.Query(model),
        Total = model.TotalCount
      };
            
      return ResultModel.Success(result);
    }
    
    /// <summary>
    /// Null or empty fields of the model are not copied, so the entity keeps its defaults for them.
    /// </summary>
    public async Task<IResultModel> Add(PickingDetailAddModel model)
    {
      var entity = _mapper.Map<PickingDetailEntity>(model);
      var result = await _repository.AddAsync(entity);
      return ResultModel.Result(result);
    }
    
    /// <summary>
    /// Soft delete: the record is flagged through the repository rather than removed.
    /// </summary>
    public async Task<IResultModel> Delete(long id)
    {
      var result = await _repository.SoftDeleteAsync(id);
      return ResultModel.Result(result);
    }
    
    /// <summary>
    /// Returns the stored record in update-model shape, ready for an edit form.
    /// </summary>
    public async Task<IResultModel> Edit(long id)
    {
      var entity = await _repository.GetAsync(id);
      if (entity == null) return ResultModel.NotExists;
      var model = _mapper.Map<PickingDetailUpdateModel>(entity);
      return ResultModel.Success(model);
    }
    
    /// <summary>
    /// Maps onto the loaded entity rather than a new one, so entity members that the model lacks
    /// keep their stored values.
    /// </summary>
    public async Task<IResultModel> Update(PickingDetailUpdateModel model)
    {
      var entity = await _repository.GetAsync(model.Id);
      if (entity == null) return ResultModel.NotExists;
      _mapper.Map(model, entity);
      var result = await _repository.UpdateAsync(entity);
      return ResultModel.Result(result);
    }
    
  }
}
