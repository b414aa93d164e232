/*
 * Defines the AutoMapper maps that the picking detail service uses to build, load and update
 * entities, plus a map from the entity to a palletize detail add model.
 */
using System;
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.PalletizeDetailService.ViewModels;
using SysaTro.Module.Wms.Application.PickingDetailService.ViewModels;
using SysaTro.Module.Wms.Domain.PickingDetail;

namespace SysaTro.Module.Wms.Application.PickingDetailService
{
  public class MapperConfig : IMapperConfig
  {
    public void Bind(IMapperConfigurationExpression cfg)
    {
      // Skips every add-model member that is null or whose ToString() is empty, so the new entity
      // keeps its own default there.
      cfg.CreateMap<PickingDetailAddModel, PickingDetailEntity>()
         .ForAllMembers(opt => opt.Condition((src,dest,sourceMember) => sourceMember != null && sourceMember.ToString() != String.Empty));
      cfg.CreateMap<PickingDetailEntity, PickingDetailUpdateModel>();
      // Has no such skip, so Update copies null members over stored values.
      cfg.CreateMap<PickingDetailUpdateModel, PickingDetailEntity>();
      cfg.CreateMap<PickingDetailEntity, PalletizeDetailAddModel>();
    }
  }
}
