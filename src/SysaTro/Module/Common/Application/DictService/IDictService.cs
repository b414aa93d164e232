using System.Collections.Generic;
using System.Threading.Tasks;
using SysaTro.Lib.Utils.Core.Result;

namespace SysaTro.Module.Common.Application.DictService
{
    /// <summary>
    /// 字典服务
    /// </summary>
    public interface IDictService
    {
        /// <summary>
        /// 获取字典的选项列表
        /// </summary>
        Task<IResultModel<List<OptionResultModel>>> GetDict(string dictGroup, string dictCode);
    }
}
