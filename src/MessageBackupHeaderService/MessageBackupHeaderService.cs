/*
 * Handles message backup header records by mapping between view models and entities with
 * AutoMapper and passing storage to the header repository. Each method wraps the repository
 * outcome in a ResultModel. Edit and Update load the entity first and return NotExists when the id
 * is unknown. Update maps onto the loaded instance rather than building a new entity.
 */
using AutoMapper;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Query;
using SysaTro.Module.Wms.Application.MessageBackupHeaderService.ViewModels;
using SysaTro.Module.Wms.Domain.MessageBackupHeader;
using SysaTro.Module.Wms.Domain.MessageBackupHeader.Models;
using System;
using System.Threading.Tasks;

namespace SysaTro.Module.Wms.Application.MessageBackupHeaderService
{
    public class MessageBackupHeaderService : IMessageBackupHeaderService
    {
        private readonly IMapper _mapper;
        private readonly IMessageBackupHeaderRepository _repository;
        public MessageBackupHeaderService(
            IMapper mapper,
            IMessageBackupHeaderRepository repository
            )
        {
            _mapper = mapper;
            _repository = repository;
        }

        /// <summary>
        /// 接口报文单头查询
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Query(MessageBackupHeaderQueryModel model)
        {
            // Rows is evaluated before Total, so TotalCount is read from the model only after the
            // awaited query has run.
            var result = new QueryResultModel<MessageBackupHeaderEntity>
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(result);
        }

        /// <summary>
        /// 接口报文单头新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Add(MessageBackupHeaderAddModel model)
        {
            // Null or empty-string fields on the add model are not copied, because of the add
            // map's condition.
            var entity = _mapper.Map<MessageBackupHeaderEntity>(model);
            var result = await _repository.AddAsync(entity);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 接口报文单头删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<IResultModel> Delete(long id)
        {
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 接口报文单头修改显示
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            // Returns NotExists rather than mapping a null entity.
            if (entity is null) return ResultModel.NotExists;
            var model = _mapper.Map<MessageBackupHeaderUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        /// <summary>
        /// 接口报文单头修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<IResultModel> Update(MessageBackupHeaderUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity is null) return ResultModel.NotExists;
            // The update map has no null or empty condition, so a null string on the model
            // overwrites the stored value.
            _mapper.Map(model, entity);

            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }
    }
}
