/*
 * Builds an account's data permissions from stored rows. All rows of one property are merged into
 * a single DataPermission whose values are parsed from the rows' JSON arrays as trimmed text. The
 * resulting list is the input that FilterByPermissions applies to row lists. GetAccount returns
 * one page of accounts of a given type together with the total count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Utils.Core.Extensions;
using SysaTro.Lib.Utils.Core.Result;
using SysaTro.Module.Cms.Domain.Account;
using SysaTro.Module.Cms.Domain.Account.Models;
using SysaTro.Module.Cms.Domain.AccountDataPermission;
using SysaTro.Module.Cms.Domain.AccountDataPermission.Models;

namespace SysaTro.Module.Cms.Application.AccountDataPermissionService
{
    /// <summary>
    /// 账户数据权限服务实现
    /// </summary>
    public class AccountDataPermissionService : IAccountDataPermissionService
    {
        private readonly IAccountDataPermissionRepository _repository;
        private readonly IAccountRepository _accountRepository;

        public AccountDataPermissionService(IAccountDataPermissionRepository repository, IAccountRepository accountRepository)
        {
            _repository = repository;
            _accountRepository = accountRepository;
        }

        public async Task<List<QueryDataPermissionExtensions.DataPermission>> GetDataPermissions(AccountDataPermissionQueryModel model)
        {
            var result = new List<QueryDataPermissionExtensions.DataPermission>();
            // A null model or an empty account id yields an empty list, which FilterByPermissions
            // treats as no restriction.
            if (model == null || model.AccountId.IsNull())
            {
                return result;
            }

            var accountId = model.AccountId;
            var propertyName = model.PropertyName;
            // The property filter applies only when a name is given. Ordering by Id makes the
            // merged values follow row order.
            var rows = await _repository.Find(m => m.AccountId == accountId, true)
                .WhereIf(propertyName.NotNull(), m => m.PropertyName == propertyName)
                .OrderBy(m => m.Id)
                .ToListAsync();

            // Rows of the same property are merged into one permission; values are kept as text, without repeats.
            foreach (var group in rows.Where(m => m.PropertyName.NotNull()).GroupBy(m => m.PropertyName))
            {
                // Distinct compares case-sensitively after trimming. For example, rows ["1","
                // 1","A"] and ["a"] give 1, A, a.
                var values = group.SelectMany(m => ParseValues(m.AllowedValuesJson)).Distinct().ToList();
                result.Add(new QueryDataPermissionExtensions.DataPermission
                {
                    PropertyName = group.Key,
                    AllowedValues = values.Cast<object>().ToList()
                });
            }
            return result;
        }

        public async Task<IResultModel> GetAccount(AccountQueryModel model, AccountType type)
        {
            // A null model is replaced with a default query model, so the repository always
            // receives paging settings.
            model ??= new AccountQueryModel();
            // Rows is set before Total in the initializer, so Total reads the count after the
            // awaited query has run.
            var result = new QueryResultModel<AccountEntity>
            {
                Rows = await _accountRepository.Query(model, type),
                Total = model.TotalCount
            };
            return ResultModel.Success(result);
        }

        /// <summary>
        /// 解析JSON数组为文本值（空值与无法解析的内容视为无值）
        /// </summary>
        private static IEnumerable<string> ParseValues(string json)
        {
            // Empty input and text that is not a JSON array both give no values, rather than
            // failing the whole permission read.
            if (json.IsNull())
            {
                return Enumerable.Empty<string>();
            }
            JArray array;
            try
            {
                array = JArray.Parse(json);
            }
            catch (JsonException)
            {
                return Enumerable.Empty<string>();
            }
            // Scalars are converted with the invariant culture, so 1.5 stays "1.5"; nested arrays
            // or objects are kept as compact JSON text. For example, [1," a "] gives "1" and "a".
            return array.Select(t => t is JValue v ? Convert.ToString(v.Value, CultureInfo.InvariantCulture) : t.ToString(Formatting.None))
                .Where(s => s.NotNull())
                .Select(s => s.Trim())
                .ToList();
        }
    }
}
