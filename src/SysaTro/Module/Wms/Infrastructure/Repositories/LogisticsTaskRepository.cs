/*
 * Reads logistics tasks: paged and full listings narrowed by Filter, and the open tasks that start
 * at a given location. Filter copies each set model value into a local before adding its equality,
 * and skips a condition whose value is null or, for RefTaskId, empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Async;
using SysaTro.Lib.Data.Abstractions;
using SysaTro.Module.Wms.Domain.EnumCommon;
using SysaTro.Module.Wms.Domain.LogisticsTask;
using SysaTro.Module.Wms.Domain.LogisticsTask.Models;

namespace SysaTro.Module.Wms.Infrastructure.Repositories
{
    public class LogisticsTaskRepository : RepositoryAbstract<LogisticsTaskEntity>, ILogisticsTaskRepository
    {
        public LogisticsTaskRepository(WmsDbContext context) : base(context)
        {
        }

        public Task<IList<LogisticsTaskEntity>> Query(LogisticsTaskQueryModel model)
            => QueryPaged(model, q => Filter(q, model).OrderBy(m => m.Id));

        public Task<IList<LogisticsTaskEntity>> QueryAll(LogisticsTaskQueryModel model)
            => Execute(null, async db => (IList<LogisticsTaskEntity>)await Filter(Table(db), model).OrderBy(m => m.Id).ToListAsync());

        /// <summary>
        /// Open means a LogisticsStatus ordered before TaskFinished in the enum, so this test
        /// depends on the enum's numeric order; tasks come back oldest Id first.
        /// </summary>
        public Task<IList<LogisticsTaskEntity>> QueryByLocId(int locId)
            => Execute(null, async db => (IList<LogisticsTaskEntity>)await Table(db)
                .Where(m => m.LocFrom == locId && m.LogisticsStatus < LogisticsStatus.TaskFinished)
                .OrderBy(m => m.Id)
                .ToListAsync());

        /// <summary>
        /// Conditions are combined with AND, e.g. LogisticsStatus and LocFrom both set return only
        /// tasks matching both.
        /// </summary>
        private static IQueryable<LogisticsTaskEntity> Filter(IQueryable<LogisticsTaskEntity> q, LogisticsTaskQueryModel model)
        {
            if (model.LogisticsStatus.HasValue)
            {
                var status = model.LogisticsStatus.Value;
                q = q.Where(m => m.LogisticsStatus == status);
            }
            if (model.LogisticsDevice.HasValue)
            {
                var device = model.LogisticsDevice.Value;
                q = q.Where(m => m.LogisticsDevice == device);
            }
            if (model.Enabled.HasValue)
            {
                var enabled = model.Enabled.Value;
                q = q.Where(m => m.Enabled == enabled);
            }
            if (!string.IsNullOrEmpty(model.RefTaskId))
            {
                var refTaskId = model.RefTaskId;
                q = q.Where(m => m.RefTaskId == refTaskId);
            }
            if (model.DoDevice.HasValue)
            {
                var doDevice = model.DoDevice.Value;
                q = q.Where(m => m.DoDevice == doDevice);
            }
            if (model.LocFrom.HasValue)
            {
                var locFrom = model.LocFrom.Value;
                q = q.Where(m => m.LocFrom == locFrom);
            }
            return q;
        }
    }
}
