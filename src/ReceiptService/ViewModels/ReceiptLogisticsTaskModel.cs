using SysaTro.Module.Wms.Application.Core;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.Palletize;
using SysaTro.Module.Wms.Domain.Wcs.Models;
using System.Collections.Generic;

namespace SysaTro.Module.Wms.Application.ReceiptService.ViewModels
{
	/// <summary>
	/// 入库任务对象
	/// </summary>
	public class ReceiptLogisticsTaskModel
	{
		/// <summary>
		/// 入库任务路径
		/// </summary>
		public List<LogisticsTaskPath> LogisticsTaskPaths { get; set; }

		/// <summary>
		/// 输送机业务对象
		/// </summary>
		public ConveyorModel ConveyorModel { get; set; }

		/// <summary>
		/// 工作站
		/// </summary>
		public PalletizeEntity PalletizeEntity { get; set; }

		/// <summary>
		/// 任务的轨迹单号
		/// </summary>
		public string Group { get; set; }

		/// <summary>
		/// 上游关联任务ID
		/// </summary>
		public string RefTaskId { get; set; } = string.Empty;

		/// <summary>
		/// 路径未走完临时存储标记
		/// </summary>
		public string Udf01 { get; set; }

		/// <summary>
		/// 记录当前 LocationPathId
		/// </summary>
		public string Udf02 { get; set; }

		/// <summary>
		/// 记录最后一次路径下发时间
		/// </summary>
		public string Udf03 { get; set; }

		/// <summary>
		/// 来源单据类型
		/// </summary>
		public SourceOrderType SourceOrderType { get; set; } = SourceOrderType.Normal;
	}
}
