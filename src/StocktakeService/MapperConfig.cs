/*
 * Registers AutoMapper maps between the stocktake entity and its add, update, list and SKU-detail
 * view models.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Domain.Stocktake;
using SysaTro.Module.Wms.Application.StocktakeService.ViewModels;

namespace SysaTro.Module.Wms.Application.StocktakeService
{
    /// <summary>
    /// 实体Map配置
    /// </summary>
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<StocktakeAddModel, StocktakeEntity>();
            // The update model maps both ways so an entity can be loaded for editing and written
            // back, while the add model maps only into the entity.
            cfg.CreateMap<StocktakeEntity, StocktakeUpdateModel>();
            cfg.CreateMap<StocktakeUpdateModel, StocktakeEntity>();
            cfg.CreateMap<StocktakeEntity, StockTakeTaskListDto>();
            cfg.CreateMap<StocktakeEntity, StockTakeSkuDetailsDto>();
        }
    }
}
