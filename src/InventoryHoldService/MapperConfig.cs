/*
 * Builds the inventory hold maps: add model to entity, entity to update model, and update model
 * onto entity.
 */
using SysaTro.Module.Wms.Application.InventoryHoldService.ViewModels;
using SysaTro.Module.Wms.Domain.InventoryHold;
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;

namespace SysaTro.Module.Wms.Application.InventoryHoldService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // Null or empty members are skipped on add; HoursToHold 0 is still copied, since it
            // prints "0".
            cfg.CreateMap<InventoryHoldAddModel, InventoryHoldEntity>()
                .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => (sourceMember != null && sourceMember.ToString() != "")));
            cfg.CreateMap<InventoryHoldEntity, InventoryHoldUpdateModel>();
            cfg.CreateMap<InventoryHoldUpdateModel, InventoryHoldEntity>();
        }
    }
}
