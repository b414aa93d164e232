using SysaTro.Lib.Data.Core.Entities;
using SysaTro.Lib.Utils.Core.Enums;

namespace SysaTro.Module.Cms.Domain.File
{
    /// <summary>
    /// 文件
    /// </summary>
    public class FileEntity : EntityBase<long>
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
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 存储编号（保存名称去掉扩展名）
        /// </summary>
        public string SaveId { get; set; }

        /// <summary>
        /// 相对路径
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 完整路径
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// 扩展名
        /// </summary>
        public string Ext { get; set; }

        /// <summary>
        /// 大小（字节）
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// 大小名称
        /// </summary>
        public string SizeName { get; set; }

        /// <summary>
        /// MD5
        /// </summary>
        public string Md5 { get; set; }

        /// <summary>
        /// Mime
        /// </summary>
        public string Mime { get; set; }

        /// <summary>
        /// 访问地址
        /// </summary>
        public string Url { get; set; }
    }
}
