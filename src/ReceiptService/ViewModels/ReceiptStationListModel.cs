using SysaTro.Module.Wms.Domain.Location;
using System.Collections.Generic;

namespace SysaTro.Module.Wms.Application.ReceiptService.ViewModels
{
	/// <summary>
	/// 入库工作站 入口列表
	/// </summary>
	public class ReceiptStationListModel
	{
		/// <summary>
		/// 站点入口列表
		/// </summary>
		public List<LocationEntity> InPorts { get; set; } = new List<LocationEntity>();

		/// <summary>
		/// 站点列表
		/// </summary>
		public List<LocationEntity> Stations { get; set; } = new List<LocationEntity>();
	}
}
