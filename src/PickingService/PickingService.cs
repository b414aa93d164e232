/*
 * Application service for pick orders: it reads, adds, edits and soft-deletes pick headers and
 * their detail lines, builds a scan-to-pick task list, and records submitted picks. Writes that
 * span several tables open a unit of work from the database context, pass it to each repository
 * call and commit only at the end, so every early return leaves it uncommitted. Submitting a pick
 * moves each line's quantity from allocated to picked on the inventory lot, the pick header and
 * the shipment detail, and disables the scanned inventory detail. MapperConfig supplies the
 * AutoMapper maps these methods use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.PalletizeService.ViewModels;
using SysaTro.Module.Wms.Application.PickingDetailService.ViewModels;
using SysaTro.Module.Wms.Application.PickingService.ViewModels;
using SysaTro.Module.Wms.Domain;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.InventoryDetail;
using SysaTro.Module.Wms.Domain.Picking;
using SysaTro.Module.Wms.Domain.Picking.Models;
using SysaTro.Module.Wms.Domain.Shipment;
using SysaTro.Module.Wms.Domain.ShipmentDetail;
using SysaTro.Lib.Utils.Core.Helpers;
using SysaTro.Module.Cms.Application.SkuBarcoderService.ViewModels;
using SysaTro.Module.Wms.Domain.PickingDetail;
using SysaTro.Module.Wms.Infrastructure.Repositories;

namespace SysaTro.Module.Wms.Application.PickingService
{
    public class PickingService : IPickingService
    {
        private readonly IMapper _mapper;
        private readonly IPickingRepository _repository;
        private readonly IPickingDetailRepository _detailrepository;
        private readonly IInventoryRepository _inventoryrepository;
        private readonly IInventoryDetailRepository _inventoryDetailrepository;
        private readonly IShipmentRepository _shipmentrepository;
        private readonly IShipmentDetailRepository _shipmentDetailrepository;
        /// <summary>
        /// Used only to open units of work; all data access goes through the repositories.
        /// </summary>
        private readonly WmsDbContext _dbContext;

        public PickingService(IMapper mapper, IPickingRepository repository, IPickingDetailRepository detailrepository, IInventoryRepository inventoryRepository, IInventoryDetailRepository inventoryDetailrepository, IShipmentRepository shipmentrepository, IShipmentDetailRepository shipmentDetailrepository, WmsDbContext dbcontext)
        {
            _mapper = mapper;
            _repository = repository;
            _detailrepository = detailrepository;
            _inventoryrepository = inventoryRepository;
            _inventoryDetailrepository = inventoryDetailrepository;
            _shipmentrepository = shipmentrepository;
            _shipmentDetailrepository = shipmentDetailrepository;
            _dbContext = dbcontext;
        }

        public async Task<IResultModel> Query(PickingQueryModel model)
        {
            var result = new QueryResultModel<PickingEntity>();
            result.Rows = await _repository.Query(model);
            // Total is taken from the query model's TotalCount after the repository call has run,
            // not from the number of rows returned.
            result.Total = model.TotalCount;
            return ResultModel.Success(result);
        }

        public async Task<IResultModel> Add(PickingAddModel model)
        {
            using (var uow = _dbContext.NewUnitOfWork())
            {
                var entity = _mapper.Map<PickingEntity>(model);
                // The key is the pick-create prefix's integer value written as decimal digits with
                // the next generated id appended and no separator; any PickingKey in the model is
                // replaced.
                entity.PickingKey=OrderPrefix.OUTBOUND_PICK_CREATE.ToInt().ToString()+ IdHelper.NextId().ToString();
                var result = await _repository.AddAsync(entity);
                return ResultModel.Result(result);
            }
        }


        public async Task<IResultModel> Delete(long id)
        {

            // Refused before any unit of work is opened when the repository reports a child record
            // for this pick order.
            if (await _repository.ExistsChild(id)) return ResultModel.Failed("出库单存在未结案物流调度任务！");

            using (var uow = _dbContext.NewUnitOfWork())
            {
                // 获取拣货详情ID
                var detailentity =await _detailrepository.Find(m => m.ParentId == id,true).ToListAsync();
                bool result = await _repository.SoftDeleteAsync(id,uow);
                if (result)
                {
                    // The header is soft-deleted first; each detail row is then soft-deleted in
                    // turn, and once any call returns false the remaining ones are skipped and
                    // result stays false.
                    for (int i = 0; i < detailentity.Count; i++)
                    {
                        if (result) result = await _detailrepository.SoftDeleteAsync(detailentity[i].Id, uow);
                    }
                }
                // Commit happens only when the header and every detail were soft-deleted;
                // otherwise the same false result is returned without committing.
                if (result)
                {
                    uow.Commit();
                    return ResultModel.Result(result);
                }
                return ResultModel.Result(result);
            }
        }

        public async Task<IResultModel> Edit(long id)
        {
            var entity = await _repository.GetAsync(id);
            if (entity == null) return ResultModel.NotExists;
            // Maps the stored entity to the update model so a client can fill an edit form; a
            // missing id yields NotExists.
            var model = _mapper.Map<PickingUpdateModel>(entity);
            return ResultModel.Success(model);
        }

        public async Task<IResultModel> Update(PickingUpdateModel model)
        {
            var entity = await _repository.GetAsync(model.Id);
            if (entity == null) return ResultModel.NotExists;
            // Unlike the add map, the update map has no condition, so null or empty values in the
            // model are copied over the loaded entity's fields.
            _mapper.Map(model, entity);
            var result = await _repository.UpdateAsync(entity);
            return ResultModel.Result(result);
        }

        /// <summary>
        /// 创建拣货单 
        /// </summary>
        public async Task<IResultModel> Create(PickingCreateModel model)
        {
            // A header without a source id, null or 0, is refused; a null header falls through to
            // the null test inside the unit of work.
            if (model.PickingHeader != null && (model.PickingHeader.ParentId ?? 0) == 0)
            {
                return ResultModel.Failed("必须要传入拣货来源Id");
            }
            using (var uow = _dbContext.NewUnitOfWork())
            {
                if (model.PickingHeader != null && model.Details != null)
                {
                    var header = _mapper.Map<PickingEntity>(model.PickingHeader);
                    // Every detail gets the same generated header key and the header's id, which
                    // tie the lines to this pick order.
                    header.PickingKey = OrderPrefix.OUTBOUND_PICK_CREATE.ToInt().ToString() + IdHelper.NextId().ToString();
                    // The header is added before the details are built because each detail takes
                    // header.Id.
                    await _repository.AddAsync(header, uow);
                    List<PickingDetailEntity> details = new List<PickingDetailEntity>();
                    if (model.Details.Any())
                    {
                        for (int i = 0; i < model.Details.Count; i++)
                        {
                            var detail = _mapper.Map<PickingDetailEntity>(model.Details[i]);
                            detail.PickingKey = header.PickingKey;
                            detail.ParentId = header.Id;
                            details.Add(detail);
                        }
                    }
                    // An empty Details list still commits the header alone and reports success.
                    if (details.Any())
                    {
                        await _detailrepository.AddAsync(details, uow);
                    }
                    uow.Commit();
                    return ResultModel.Success();
                }
                // Reached when PickingHeader or Details is null; nothing has been written in this
                // branch.
                return ResultModel.Failed();
            }
        }

        public async Task<IResultModel> PickingTaskList(PickingQueryModel model)
        {
            var taskAll = await _repository.PickingTaskList(model);
            // Keeps the first row of each PickingKey as the task header; order of first appearance
            // in the repository result decides which row that is.
            var newtaskAll = taskAll.ToList()
                .GroupBy(t => t.PickingKey)
                .Select(t => t.First())
                .ToList();
            var taskList = _mapper.Map<IEnumerable<PickingTaskListDto>>(newtaskAll).ToList();
            foreach (var item in taskList)
            {
                // Details are matched by Lot, not by PickingKey: with rows (K1,L1), (K1,L2),
                // (K2,L1), K1's task takes Lot L1, and both the K1 and K2 tasks receive the two L1
                // rows.
                var taskDetails = taskAll.Where(t => t.Lot == item.Lot).ToList();
                foreach (var newitem in taskDetails)
                {
                    var taskDetail = _mapper.Map<InventoryDetailEntity>(newitem);
                    item.taskListDetail.Add(taskDetail);
                }
            }
            return ResultModel.Success(taskList);
        }


    

        /// <summary>
        /// 提交拣货任务
        /// </summary>
        /// <returns></returns>
        public async Task<IResultModel> PickingDetailList(PickingSubmitModel model)
        {
            using (var uow = _dbContext.NewUnitOfWork())
            {
                // An empty submission is rejected before any repository call.
                if (model.taskListDetail.Count == 0)
                {
                    return ResultModel.Failed("拣货无明细，提交失败");
                }
                foreach (var item in model.taskListDetail)
                {
                    var inventoryDetailEntity = await _inventoryDetailrepository.GetAsync(item.Id);
                    // A detail already DISABLE means its barcode was picked earlier; the method
                    // returns before Commit, so updates from earlier items in this loop are not
                    // committed.
                    if (inventoryDetailEntity.Enabled == Domain.EnumCommon.Enabled.DISABLE) return ResultModel.Failed( "库存条码" + item.Barcode+ "已被拣选，提交失败");
                    // Disabling the inventory detail is what stops the same barcode being
                    // submitted twice.
                    inventoryDetailEntity.Enabled = Domain.EnumCommon.Enabled.DISABLE;
                    await _inventoryDetailrepository.UpdateAsync(inventoryDetailEntity, uow);

                    PickingDetailEntity pickingDetailEntity = _mapper.Map<PickingDetailEntity>(item);
                    pickingDetailEntity.PickingKey = model.PickingKey;
                    pickingDetailEntity.ParentId = model.PickingId;
                    await _detailrepository.AddAsync(pickingDetailEntity, uow);

                    // Each item's Qty moves from allocated to picked on three records in turn: the
                    // inventory lot, the pick header and the shipment detail.
                    var inventoryEntity = _inventoryrepository.QueryByLot(item.InventoryLot);
                    inventoryEntity.QtyAllocated = inventoryEntity.QtyAllocated - item.Qty;
                    inventoryEntity.QtyPicked = inventoryEntity.QtyPicked + item.Qty;
                    await _inventoryrepository.UpdateAsync(inventoryEntity, uow);

                    var pickingEntity = await _repository.GetAsync(model.PickingId);
                    pickingEntity.QtyAllocated = pickingEntity.QtyAllocated - item.Qty;
                    pickingEntity.QtyPicked = pickingEntity.QtyPicked + item.Qty;
                    await _repository.UpdateAsync(pickingEntity, uow);
                

                    // All items update the one shipment detail whose id is model.ParentId.
                    var shipmentDetailEntity = await _shipmentDetailrepository.GetAsync(model.ParentId);
                    shipmentDetailEntity.Qtyallocated = shipmentDetailEntity.Qtyallocated - item.Qty;
                    shipmentDetailEntity.QtyPicked = shipmentDetailEntity.QtyPicked + item.Qty;
                    // A line counts as fully picked when original plus adjusted equals picked plus
                    // shipped and something is picked; e.g. original 10, adjusted 0, shipped 0 and
                    // picked 6 before an item of 4 gives 10 = 10, so PICKED, while an item of 3
                    // gives PART_PICKED.
                    if (shipmentDetailEntity.OriginalQty + shipmentDetailEntity.AdjustedQty == shipmentDetailEntity.QtyPicked + shipmentDetailEntity.ShippedQty && shipmentDetailEntity.QtyPicked >0)
                    {
                        shipmentDetailEntity.ShipmentDetailStatus = ShipmentDetailStatus.PICKED;
                    }
                    else
                    {
                        shipmentDetailEntity.ShipmentDetailStatus = ShipmentDetailStatus.PART_PICKED;
                    }
                    await _shipmentDetailrepository.UpdateAsync(shipmentDetailEntity, uow);
                }
                uow.Commit();
                return ResultModel.Success();
            }
        }


     
    }

    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // For additions a member is copied only when its source value is non-null and its
            // string form is not empty, so unset or empty-string fields leave the entity's own
            // value.
            cfg.CreateMap<PickingAddModel, PickingEntity>().ForAllMembers(opt => opt.Condition((src, dest, sourceMember) =>
                sourceMember != null && sourceMember.ToString() != ""));
            cfg.CreateMap<PickingEntity, PickingUpdateModel>();
            cfg.CreateMap<PickingUpdateModel, PickingEntity>();
            cfg.CreateMap<PickingEntity, PickingTaskListDto>();
            cfg.CreateMap<PickingEntity, InventoryDetailEntity>();
            cfg.CreateMap<InventoryDetailEntity, PickingDetailEntity>();
            // For palletizing, the pick's receipt lot becomes the reference lot, the new model's
            // own ReceiptLot is left unmapped, and the quantity comes from QtyPicking.
            cfg.CreateMap<PickingEntity, PalletizeAddModel>()
                .ForMember(dest => dest.ReceiptLot, opt => opt.Ignore())
                .ForMember(dest => dest.RefReceiptLot, opt => opt.MapFrom(src => src.ReceiptLot))
                .ForMember(dest => dest.Qty, opt => opt.MapFrom(src => src.QtyPicking));
        }
    }
}
