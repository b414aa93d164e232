/*
 * Registers AutoMapper maps between receipt import, add, update and DTO models and the receipt
 * entity. Only the import and add maps skip empty source values.
 */
using AutoMapper;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Module.Wms.Application.ReceiptDetailService.ViewModels;
using SysaTro.Module.Wms.Application.ReceiptService.ViewModels;
using SysaTro.Module.Wms.Domain.Receipt;
using SysaTro.Module.Wms.Domain.Receipt.Models;

namespace SysaTro.Module.Wms.Application.ReceiptService
{
	public class MapperConfig : IMapperConfig
	{
		public void Bind(IMapperConfigurationExpression cfg)
		{
			//创建入库单明细保存对象
			cfg.CreateMap<ReceiptImportDto, ReceiptDetailService.ViewModels.ReceiptDetailAddModel>()
							 .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));
			// The condition skips a member when its source is null or its string form is empty.
			// For example, a null Tactics on an import row leaves the destination default
			// string.Empty. A numeric 0 has the string form "0", so it is still copied.
			cfg.CreateMap<ReceiptImportDto, ReceiptAddModel>() //创建入库单保存对象
							 .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));

			cfg.CreateMap<ReceiptAddModel, ReceiptEntity>() //创建入库单实体对象
							 .ForAllMembers(opt => opt.Condition((src, dest, sourceMember) => sourceMember != null && sourceMember.ToString() != ""));
			// With no condition here, null source values overwrite the destination.
			cfg.CreateMap<ReceiptEntity, ReceiptUpdateModel>();
			cfg.CreateMap<ReceiptUpdateModel, ReceiptEntity>();
			cfg.CreateMap<ReceiptEntity, PalletizeTaskListDto>();

			cfg.CreateMap<ReceiptEntity, ReceiptDto>();
			cfg.CreateMap<ReceiptDto, ReceiptEntity>();
		}
	}
}
