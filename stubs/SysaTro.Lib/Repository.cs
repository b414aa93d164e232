// Replaces the missing SysaTro.Lib framework: the generic repository and its fluent query object on linq2db.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Async;
using LinqToDB.Data;
using SysaTro.Lib.Data.Abstractions.Enums;
using SysaTro.Lib.Data.Core;
using SysaTro.Lib.Data.Query;

namespace SysaTro.Lib.Data.Abstractions
{
    public interface IRepository<TEntity> where TEntity : class
    {
        Task<TEntity> GetAsync(object key);
        TEntity Get(object key);
        Task<bool> AddAsync(TEntity entity, IUnitOfWork uow = null);
        Task<bool> AddAsync(List<TEntity> list, IUnitOfWork uow = null);
        Task<bool> UpdateAsync(TEntity entity, IUnitOfWork uow = null);
        bool Update(TEntity entity);
        Task<bool> SoftDeleteAsync(object key, IUnitOfWork uow = null);
        Task<bool> DeleteAsync(object key, IUnitOfWork uow = null);
        Task<bool> ExistsAsync(Expression<Func<TEntity, bool>> predicate);
        bool Exists(Expression<Func<TEntity, bool>> predicate);
        INetQuery<TEntity> Find(Expression<Func<TEntity, bool>> predicate = null, bool tracking = false);
    }

    /// <summary>A deferred query: built up step by step, it meets the database only in its terminal call.</summary>
    public interface INetQuery<T>
    {
        INetQuery<T> Where(Expression<Func<T, bool>> predicate);
        INetQuery<T> Where<TKey>(Expression<Func<T, TKey>> key, QueryOperator op, NetSelect<TKey> sub);
        INetQuery<T> WhereIf(bool condition, Expression<Func<T, bool>> predicate);
        INetQuery<T> WhereIf(bool condition, Expression<Func<T, bool>> ifTrue, Expression<Func<T, bool>> ifFalse);
        INetQuery<T> WhereNotNull(string value, Expression<Func<T, bool>> predicate);
        INetQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> key);
        INetQuery<T> UseUow(IUnitOfWork uow);
        NetSelect<TResult> Select<TResult>(Expression<Func<T, TResult>> selector);
        Task<T> FirstAsync();
        T First();
        Task<List<T>> ToListAsync();
        List<T> ToList();
        Task<long> CountAsync();
        TResult Max<TResult>(Expression<Func<T, TResult>> selector);
        Task<TResult> MaxAsync<TResult>(Expression<Func<T, TResult>> selector);
        Task<bool> UpdateAsync(Expression<Func<T, T>> setter, bool ignoreEmpty = false);
        Task<int> UpdateWithAffectedNumAsync(Expression<Func<T, T>> setter);
        Task<bool> SoftDeleteAsync();
    }

    /// <summary>A projection of a query: enumerable (it runs then) and usable as a sub-query of Where(key, In/NotIn, sub).</summary>
    public class NetSelect<TResult> : IEnumerable<TResult>
    {
        private readonly Func<DataConnection, IQueryable<TResult>> _build;
        private readonly Func<List<TResult>> _list;

        internal NetSelect(Func<DataConnection, IQueryable<TResult>> build, Func<List<TResult>> list)
        {
            _build = build;
            _list = list;
        }

        internal IQueryable<TResult> Build(DataConnection db) => _build(db);

        public IEnumerator<TResult> GetEnumerator() => _list().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NetQuery<T> : INetQuery<T> where T : class
    {
        private readonly RepositoryAbstract<T> _repository;
        private readonly List<Func<DataConnection, IQueryable<T>, IQueryable<T>>> _steps = new List<Func<DataConnection, IQueryable<T>, IQueryable<T>>>();
        private IUnitOfWork _uow;

        public NetQuery(RepositoryAbstract<T> repository, Expression<Func<T, bool>> predicate)
        {
            _repository = repository;
            if (predicate != null) Where(predicate);
        }

        private INetQuery<T> Step(Func<DataConnection, IQueryable<T>, IQueryable<T>> step)
        {
            _steps.Add(step);
            return this;
        }

        private IQueryable<T> Build(DataConnection db)
            => _steps.Aggregate(_repository.Table(db), (q, step) => step(db, q));

        private Task<TResult> Run<TResult>(Func<IQueryable<T>, Task<TResult>> work)
            => _repository.Execute(_uow, db => work(Build(db)));

        private TResult RunSync<TResult>(Func<IQueryable<T>, TResult> work)
            => _repository.Execute(_uow, db => Task.FromResult(work(Build(db)))).GetAwaiter().GetResult();

        public INetQuery<T> Where(Expression<Func<T, bool>> predicate) => Step((db, q) => q.Where(predicate));

        public INetQuery<T> Where<TKey>(Expression<Func<T, TKey>> key, QueryOperator op, NetSelect<TKey> sub)
            => Step((db, q) =>
            {
                var contains = Expression.Call(typeof(Queryable), nameof(Queryable.Contains), new[] { typeof(TKey) },
                    Expression.Constant(sub.Build(db)), key.Body);
                Expression body = op == QueryOperator.NotIn ? Expression.Not(contains) : contains;
                return q.Where(Expression.Lambda<Func<T, bool>>(body, key.Parameters));
            });

        public INetQuery<T> WhereIf(bool condition, Expression<Func<T, bool>> predicate)
            => condition ? Where(predicate) : this;

        public INetQuery<T> WhereIf(bool condition, Expression<Func<T, bool>> ifTrue, Expression<Func<T, bool>> ifFalse)
            => Where(condition ? ifTrue : ifFalse);

        public INetQuery<T> WhereNotNull(string value, Expression<Func<T, bool>> predicate)
            => WhereIf(!string.IsNullOrEmpty(value), predicate);

        public INetQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> key) => Step((db, q) => q.OrderBy(key));

        public INetQuery<T> UseUow(IUnitOfWork uow)
        {
            _uow = uow;
            return this;
        }

        public NetSelect<TResult> Select<TResult>(Expression<Func<T, TResult>> selector)
            => new NetSelect<TResult>(db => Build(db).Select(selector), () => RunSync(q => q.Select(selector).ToList()));

        /// <summary>The first match, or null.</summary>
        public Task<T> FirstAsync() => Run(q => q.FirstOrDefaultAsync());

        /// <summary>The first match, or null.</summary>
        public T First() => RunSync(q => q.FirstOrDefault());

        public Task<List<T>> ToListAsync() => Run(q => q.ToListAsync());

        public List<T> ToList() => RunSync(q => q.ToList());

        public Task<long> CountAsync() => Run(q => q.LongCountAsync());

        /// <summary>The largest value, or the default when nothing matches.</summary>
        public TResult Max<TResult>(Expression<Func<T, TResult>> selector)
            => RunSync(q => q.OrderByDescending(selector).Select(selector).FirstOrDefault());

        public Task<TResult> MaxAsync<TResult>(Expression<Func<T, TResult>> selector)
            => Run(q => q.OrderByDescending(selector).Select(selector).FirstOrDefaultAsync());

        /// <summary>Sets the given columns on every match; true unless the statement fails.</summary>
        public async Task<bool> UpdateAsync(Expression<Func<T, T>> setter, bool ignoreEmpty = false)
            => await UpdateWithAffectedNumAsync(setter) >= 0;

        public Task<int> UpdateWithAffectedNumAsync(Expression<Func<T, T>> setter) => _repository.Write(_uow, db => Build(db).UpdateAsync(setter));

        public async Task<bool> SoftDeleteAsync()
        {
            var deleted = Expression.Parameter(typeof(T), "m");
            var setter = Expression.Lambda<Func<T, T>>(Expression.MemberInit(Expression.New(typeof(T)),
                Expression.Bind(typeof(T).GetProperty("Deleted"), Expression.Constant(true)),
                Expression.Bind(typeof(T).GetProperty("DeletedTime"), Expression.Constant(DateTime.Now))), deleted);
            return await UpdateWithAffectedNumAsync(setter) >= 0;
        }
    }

    /// <summary>The generic repository: writes run on the unit of work's connection when one is given, else on a short-lived one;
    /// reads run on the given unit of work, else on the one open in this flow, else on a short-lived connection.</summary>
    public abstract class RepositoryAbstract<TEntity> : IRepository<TEntity> where TEntity : class
    {
        private static readonly System.Reflection.PropertyInfo IdProperty = typeof(TEntity).GetProperty("Id");

        protected RepositoryAbstract(DbContext context)
        {
            DbContext = context;
        }

        protected DbContext DbContext { get; }

        internal DataConnection Open() => DbContext.CreateDataConnection();

        /// <summary>The rows of this entity's table that are not soft-deleted.</summary>
        protected internal IQueryable<TEntity> Table(DataConnection db) => Table<TEntity>(db);

        /// <summary>The rows of any entity's table that are not soft-deleted.</summary>
        protected static IQueryable<T> Table<T>(DataConnection db) where T : class
        {
            IQueryable<T> table = db.GetTable<T>();
            var deleted = typeof(T).GetProperty("Deleted");
            if (deleted == null) return table;
            var m = Expression.Parameter(typeof(T), "m");
            return table.Where(Expression.Lambda<Func<T, bool>>(Expression.Not(Expression.Property(m, deleted)), m));
        }

        /// <summary>Runs a read on the given unit of work, else on the one open in this flow (so it sees that unit's
        /// changes), else on a new connection that is closed after it.</summary>
        protected internal Task<TResult> Execute<TResult>(IUnitOfWork uow, Func<DataConnection, Task<TResult>> work)
            => Write(uow ?? DbContext.OpenUnit, work);

        /// <summary>Runs the work on the unit of work's connection, or on a new one that is closed after it.</summary>
        protected internal async Task<TResult> Write<TResult>(IUnitOfWork uow, Func<DataConnection, Task<TResult>> work)
        {
            if (uow is UnitOfWork unit) return await work(unit.Db);
            using var db = Open();
            return await work(db);
        }

        /// <summary>Runs a domain query on the rows not soft-deleted: sets model.TotalCount and ExportCount, and pages unless
        /// paging is off or the model is an export.</summary>
        protected Task<IList<TEntity>> QueryPaged(QueryModel model, Func<IQueryable<TEntity>, IQueryable<TEntity>> filter)
            => QueryPaged(model, db => filter(Table(db)));

        protected Task<IList<TResult>> QueryPaged<TResult>(QueryModel model, Func<DataConnection, IQueryable<TResult>> query)
            => Execute(null, async db =>
            {
                var q = query(db);
                var count = await q.LongCountAsync();
                model.TotalCount = count;
                if (model.IsExport) model.ExportCount = count;
                if (model.IsPaging && !model.IsExport)
                {
                    var index = Math.Max(model.Page.Index, 1);
                    q = q.Skip((index - 1) * model.Page.Size).Take(model.Page.Size);
                }
                return (IList<TResult>)await q.ToListAsync();
            });

        private Expression<Func<TEntity, bool>> KeyEquals(object key)
        {
            var m = Expression.Parameter(typeof(TEntity), "m");
            var value = Convert.ChangeType(key, IdProperty.PropertyType, System.Globalization.CultureInfo.InvariantCulture);
            return Expression.Lambda<Func<TEntity, bool>>(Expression.Equal(Expression.Property(m, IdProperty),
                Expression.Constant(value, IdProperty.PropertyType)), m);
        }

        private static void SetIfPresent(TEntity entity, string name, object value)
            => typeof(TEntity).GetProperty(name)?.SetValue(entity, value);

        /// <summary>The row with that key, or null when it is missing or soft-deleted.</summary>
        public Task<TEntity> GetAsync(object key)
            => key == null ? Task.FromResult<TEntity>(null) : Execute(null, db => Table(db).Where(KeyEquals(key)).FirstOrDefaultAsync());

        public TEntity Get(object key) => GetAsync(key).GetAwaiter().GetResult();

        /// <summary>Inserts the row and fills its Id.</summary>
        public Task<bool> AddAsync(TEntity entity, IUnitOfWork uow = null)
            => Write(uow, async db =>
            {
                var now = DateTime.Now;
                if (typeof(TEntity).GetProperty("CreatedTime")?.GetValue(entity) is DateTime t && t == default) SetIfPresent(entity, "CreatedTime", now);
                if (typeof(TEntity).GetProperty("CreatedBy")?.GetValue(entity) is Guid by && by == Guid.Empty) SetIfPresent(entity, "CreatedBy", CallScope.AccountId);
                SetIfPresent(entity, "ModifiedTime", now);
                SetIfPresent(entity, "ModifiedBy", CallScope.AccountId);
                var id = await db.InsertWithInt64IdentityAsync(entity);
                IdProperty.SetValue(entity, Convert.ChangeType(id, IdProperty.PropertyType));
                return true;
            });

        public async Task<bool> AddAsync(List<TEntity> list, IUnitOfWork uow = null)
        {
            foreach (var entity in list)
            {
                await AddAsync(entity, uow);
            }
            return true;
        }

        public Task<bool> UpdateAsync(TEntity entity, IUnitOfWork uow = null)
            => Write(uow, async db =>
            {
                SetIfPresent(entity, "ModifiedTime", DateTime.Now);
                SetIfPresent(entity, "ModifiedBy", CallScope.AccountId);
                return await db.UpdateAsync(entity) > 0;
            });

        public bool Update(TEntity entity) => UpdateAsync(entity).GetAwaiter().GetResult();

        /// <summary>Marks the row deleted; it stays in the table.</summary>
        public Task<bool> SoftDeleteAsync(object key, IUnitOfWork uow = null)
            => Write(uow, async db =>
            {
                var entity = await Table(db).Where(KeyEquals(key)).FirstOrDefaultAsync();
                if (entity == null) return false;
                SetIfPresent(entity, "Deleted", true);
                SetIfPresent(entity, "DeletedTime", DateTime.Now);
                return await db.UpdateAsync(entity) > 0;
            });

        public Task<bool> DeleteAsync(object key, IUnitOfWork uow = null)
            => Write(uow, async db => await db.GetTable<TEntity>().Where(KeyEquals(key)).DeleteAsync() > 0);

        public Task<bool> ExistsAsync(Expression<Func<TEntity, bool>> predicate)
            => Execute(null, db => Table(db).Where(predicate).AnyAsync());

        public bool Exists(Expression<Func<TEntity, bool>> predicate) => ExistsAsync(predicate).GetAwaiter().GetResult();

        public INetQuery<TEntity> Find(Expression<Func<TEntity, bool>> predicate = null, bool tracking = false)
            => new NetQuery<TEntity>(this, predicate);
    }
}
