/*
 * Manages the lines of a shipment: a paged query, adding a line under an existing shipment header,
 * soft delete, loading a line for editing and updating it. Add is the only method that uses the
 * other repositories. It loads the parent shipment and numbers the new line after the existing
 * ones. It takes the SKU name, pack key and unit from SKU master data when a record matches, and
 * copies the header's keys onto the line. Missing records return ResultModel.NotExists.
 */
using AutoMapper;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using System.Threading.Tasks;
using SysaTro.Lib.Data.Query;
using Microsoft.Extensions.Logging;
using System.Linq;
using AutoMapper.Internal;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Application.ShipmentDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Lib.Utils.Core.Extensions;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.LocationDefinition;
using SysaTro.Module.Wms.Domain.SkuMasterData;

namespace SysaTro.Module.Wms.Application.ShipmentDetailService
{
    public class ShipmentDetailService : IShipmentDetailService
    {
        readonly IMapper _mapper;
        readonly IShipmentDetailRepository _repository;
        readonly IShipmentRepository _shipmentRepository;
        readonly ISkuMasterDataRepository _skuMasterDataRepository;

        public ShipmentDetailService(IMapper mapper, IShipmentDetailRepository repository, IShipmentRepository shipmentRepository, ISkuMasterDataRepository skuMasterDataRepository)
        {
            _mapper = mapper;
            _repository = repository;
            _shipmentRepository = shipmentRepository;
            _skuMasterDataRepository = skuMasterDataRepository;
        }

        public async Task<IResultModel> Query(ShipmentDetailQueryModel model)
        {
            // Rows is assigned before Total in the initializer, so model.TotalCount is read only
            // after the repository query on the same model has finished.
            var data = new QueryResultModel<ShipmentDetailEntity>()
            {
                Rows = await _repository.Query(model),
                Total = model.TotalCount
            };
            return ResultModel.Success(data);
        }

        public async Task<IResultModel> Add(ShipmentDetailAddModel model)
        {
            ShipmentEntity entity = await _shipmentRepository.GetAsync(model.ParentId);
            // A line can only be added under a shipment header that exists, so model.ParentId must
            // name one.
            if (entity == null) return ResultModel.NotExists;
            // The next line number is the highest existing number plus one. For an order with
            // lines 1 to 3, the new line gets 4. The max is computed on the repository query, and
            // an order with no lines yet counts as 0, so its first line gets 1.
            var line = _repository.Find(m => m.ParentId == model.ParentId).Max(t => (int?) t.ShipmentLine) ?? 0;
            var details = _mapper.Map<ShipmentDetailEntity>(model);
            if (details == null) return ResultModel.NotExists;
            // The SKU is matched exactly. If several records match, the first one is used. If none
            // match, the SKU fields mapped from the model stay as they are.
            var skuentity = await _skuMasterDataRepository.Find(m => m.Sku == model.Sku).ToListAsync();
            if (skuentity.Count > 0)
            {
                details.Sku = skuentity.FirstOrDefault().Sku;
                details.SkuName = skuentity.FirstOrDefault().SkuName;
                details.PackKey = skuentity.FirstOrDefault().PackKey;
                details.Uom = skuentity.FirstOrDefault().Uom;
            }
            // Header values overwrite whatever the model carried, so a line's ParentId,
            // ShipmentKey and StorerKey always match its shipment.
            details.ParentId = entity.Id;
            details.ShipmentKey = entity.ShipmentKey;
            details.StorerKey = entity.StorerKey;
            details.ShipmentLine = (short) (line + 1);
            // A new line always starts in Create status, whatever status the model held.
            details.ShipmentDetailStatus = ShipmentDetailStatus.Create;
            var result = await _repository.AddAsync(details);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Delete(long id)
        {
            // There is no existence check here; the repository's result goes to ResultModel.Result
            // as it is.
            var result = await _repository.SoftDeleteAsync(id);
            return ResultModel.Result(result);
        }

        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;
            var model = _mapper.Map<ShipmentDetailUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        public async Task<IResultModel> Update(ShipmentDetailUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;
            // Mapping onto the loaded entity overwrites the members the map covers and leaves the
            // others as they were read, so columns outside the update model keep their values.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }
    }
}
