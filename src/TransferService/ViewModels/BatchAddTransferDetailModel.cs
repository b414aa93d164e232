using System.Collections.Generic;
using SysaTro.Module.Wms.Domain.TransferDetail;

namespace SysaTro.Module.Wms.Application.TransferService.ViewModels
{
    /// <summary>
    /// 添加调拨批次模型
    /// </summary>
    public class BatchAddTransferDetailModel
    {
        /// <summary>
        /// 调拨批次列表
        /// </summary>
        public List<TransferDetailEntity> TransferDetailList { get; set; } = new List<TransferDetailEntity>();
    }
}
