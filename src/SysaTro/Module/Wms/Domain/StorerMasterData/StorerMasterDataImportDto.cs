namespace SysaTro.Module.Wms.Domain.StorerMasterData
{
    /// <summary>
    /// 贸易伙伴导入模型（Excel行）
    /// </summary>
    public class StorerMasterDataImportDto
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
