/*
 * Registers the mapping from the permission add model to its entity. At start-up every
 * IMapperConfig class is created and its Bind is called while the mapper is built.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Cms.Application.AccountDataPermissionService.ViewModels;
using SysaTro.Module.Cms.Domain.AccountDataPermission;

namespace SysaTro.Module.Cms.Application.AccountDataPermissionService
{
    /// <summary>
    /// 配置AutoMapper
    /// </summary>
    public class MapperConfig : IMapperConfig
    {
        /// <summary>
        /// 绑定AutoMapper
        /// </summary>
        /// <param name="cfg"></param>
        public void Bind(IMapperConfigurationExpression cfg)
        {
            // The three property names match one to one, so all fields copy by name.
            cfg.CreateMap<AccountDataPermissionAddModel, AccountDataPermissionEntity>();
        }
    }
}
