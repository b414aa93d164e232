using SysaTro.Module.Wms.Domain.StorerMasterData;

namespace SysaTro.Module.Wms.Application.StorerMasterDataService.ViewModels
{
    /// <summary>
    ///  贸易伙伴添加Model
    /// </summary>
    public class StorerMasterDataAddModel
    {
        /// <summary>
        /// 伙伴代码
        /// </summary>
        public string StorerKey { get; set; }

        /// <summary>
        /// 伙伴类型
        /// </summary>
        public StorerType StorerType { get; set; }

        /// <summary>
        /// 公司简称
        /// </summary>
        public string CompanyShortNme { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string Contact { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string Phone { get; set; }
    }
}
