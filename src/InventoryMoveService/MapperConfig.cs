/*
 * Registers the AutoMapper maps that the move service uses. One map turns the add model into a new
 * entity, one turns an entity into an update model for Edit, and one copies an update model onto
 * an entity for Update. Only the add map skips null and empty-string source values.
 */
using AutoMapper;

using SysaTro.Module.Wms.Application.InventoryMoveService.ViewModels;
using SysaTro.Module.Wms.Domain.InventoryMove;
using SysaTro.Lib.Mapper.AutoMapper;

namespace SysaTro.Module.Wms.Application.InventoryMoveService
{
    public class MapperConfig : IMapperConfig
    {
        public void Bind(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<InventoryMoveAddModel, InventoryMoveEntity>()
                //忽略空值和空字符 
                .ForAllMembers(opt => opt.Condition(
                    (src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != "")
                );
            //修改
            cfg.CreateMap<InventoryMoveEntity, InventoryMoveUpdateModel>();
            cfg.CreateMap<InventoryMoveUpdateModel, InventoryMoveEntity>();
        }
    }
}
