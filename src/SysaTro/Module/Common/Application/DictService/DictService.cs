/*
 * Looks up dictionary items by group code and dictionary code through the item repository and
 * returns them as label/value options inside a result model. It fails early when either key is
 * missing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaTro.Lib.Utils.Core.Extensions;
using SysaTro.Lib.Utils.Core.Result;
using SysaTro.Module.Common.Domain.DictItem;

namespace SysaTro.Module.Common.Application.DictService
{
    /// <summary>
    /// 字典服务实现
    /// </summary>
    public class DictService : IDictService
    {
        /// <summary>
        /// The repository is injected through the constructor and is the only data source this
        /// service uses.
        /// </summary>
        private readonly IDictItemRepository _repository;

        public DictService(IDictItemRepository repository)
        {
            _repository = repository;
        }

        public async Task<IResultModel<List<OptionResultModel>>> GetDict(string dictGroup, string dictCode)
        {
            var result = new ResultModel<List<OptionResultModel>>();
            // If IsNull reports either key as missing, the call returns a failed result and never
            // reaches the repository.
            if (dictGroup.IsNull() || dictCode.IsNull())
            {
                return result.Failed("字典分组和字典编码必填");
            }

            // Ordering by Id keeps the option order stable between calls. For example, items with
            // Ids 7, 3 and 5 come back in the order 3, 5, 7.
            var items = await _repository.Find(m => m.GroupCode == dictGroup && m.DictCode == dictCode, true)
                .OrderBy(m => m.Id)
                .ToListAsync();
            // Each item maps to one option. Extend becomes Data, so the extension text reaches
            // callers unchanged.
            return result.Success(items.Select(m => new OptionResultModel
            {
                Label = m.Label,
                Value = m.Value,
                Data = m.Extend
            }).ToList());
        }
    }
}
