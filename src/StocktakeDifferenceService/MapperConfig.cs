/*
 * Registers AutoMapper maps that turn add and update models into stocktake difference entities,
 * turn an entity back into an update model, and convert inventory entities to and from stocktake
 * difference entities.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.StocktakeDifferenceService.ViewModels;
using SysaTro.Module.Wms.Domain.Inventory;
using SysaTro.Module.Wms.Domain.StocktakeDifference;

namespace SysaTro.Module.Wms.Application.StocktakeDifferenceService
{
    /// <summary>
    /// 盘点差异映射配置
    /// </summary>
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<StocktakeDifferenceAddModel, StocktakeDifferenceEntity>();
            cfg.CreateMap<StocktakeDifferenceEntity, StocktakeDifferenceUpdateModel>();
            cfg.CreateMap<StocktakeDifferenceUpdateModel, StocktakeDifferenceEntity>();

            // AutoMapper copies members by matching names, so a member with no same-named
            // counterpart keeps its default value.
            cfg.CreateMap<InventoryEntity, StocktakeDifferenceEntity>();
            cfg.CreateMap<StocktakeDifferenceEntity, InventoryEntity>();
        }
    }
}
