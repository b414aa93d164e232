using SysaTro.Lib.Utils.Core.Enums;

namespace SysaTro.Module.Cms.Application.FileService.ViewModels
{
    /// <summary>
    /// 文件上传模型
    /// </summary>
    public class FileUploadModel
    {
        /// <summary>
        /// 模块编码
        /// </summary>
        public string ModuleCode { get; set; }

        /// <summary>
        /// 分组
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// 访问方式
        /// </summary>
        public FileAccessMode AccessMode { get; set; }

        /// <summary>
        /// 私有文件的所有者账户编号（多个以逗号分隔）
        /// </summary>
        public string Accounts { get; set; }

        /// <summary>
        /// 上传文件的本地物理路径
        /// </summary>
        public string PhysicalPath { get; set; }
    }
}
