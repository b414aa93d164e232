// Replaces the missing SysaTro.Lib framework: file description and storage on the local disk.
using System;
using System.IO;
using System.Threading.Tasks;
using SysaTro.Lib.Utils.Core.Enums;

namespace SysaTro.Lib.Utils.Core.Enums
{
    public enum FileAccessMode
    {
        Open,
        Private,
        Auth
    }
}

namespace SysaTro.Lib.Utils.Core.Files
{
    public class FileSize
    {
        public long Size { get; set; }

        public override string ToString()
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = Size;
            var unit = 0;
            while (value >= 1024 && unit < units.Length - 1) { value /= 1024; unit++; }
            return unit == 0 ? $"{Size} B" : $"{value:0.#} {units[unit]}";
        }
    }

    /// <summary>Describes a file: its names, where it lies and its size.</summary>
    public class FileInfo
    {
        public string FileName { get; set; }
        public string SaveName { get; set; }
        public string Ext { get; set; }
        public string Path { get; set; }
        public string FullPath { get; set; }
        public string Md5 { get; set; }
        public string Url { get; set; }
        public FileSize Size { get; set; }
    }
}

namespace SysaTro.Lib.OSS.Abstractions
{
    using SysaTro.Lib.Utils.Core.Files;

    public class FileObject
    {
        public string ModuleCode { get; set; }
        public string Group { get; set; }
        public FileAccessMode AccessMode { get; set; }
        public string PhysicalPath { get; set; }
        public FileInfo FileInfo { get; set; }
    }

    public interface IFileStorageProvider
    {
        Task Upload(FileObject obj);
    }

    /// <summary>Keeps uploaded files under a root folder on the local disk.</summary>
    public class LocalFileStorageProvider : IFileStorageProvider
    {
        private readonly string _root;

        public LocalFileStorageProvider(string root) { _root = root; }

        public async Task Upload(FileObject obj)
        {
            var relative = System.IO.Path.Combine(obj.ModuleCode ?? "", obj.Group ?? "", DateTime.Now.ToString("yyyyMMdd"));
            var folder = System.IO.Path.Combine(_root, obj.AccessMode.ToString().ToLower(), relative);
            Directory.CreateDirectory(folder);
            var target = System.IO.Path.Combine(folder, obj.FileInfo.SaveName);
            using (var source = File.OpenRead(obj.PhysicalPath))
            using (var dest = File.Create(target))
            {
                await source.CopyToAsync(dest);
            }
            obj.FileInfo.Path = relative;
            obj.FileInfo.FullPath = target;
            obj.FileInfo.Url = "/" + System.IO.Path.Combine(relative, obj.FileInfo.SaveName).Replace('\\', '/');
        }
    }
}
