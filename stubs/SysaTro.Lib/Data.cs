// Replaces the missing SysaTro.Lib framework: the data layer (DbContext, unit of work, entity base,
// mapping of entity classes to tables) on linq2db and MySqlConnector.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using LinqToDB;
using LinqToDB.Data;
using LinqToDB.DataProvider.MySql;
using LinqToDB.Mapping;
using MySqlConnector;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Data.Abstractions.Enums;
using SysaTro.Lib.Data.Core.Entities;

namespace SysaTro.Lib.Data.Abstractions.Enums
{
    public enum SqlDialect
    {
        MsSql,
        MySql,
        PgSql,
        SQLite,
        StarRocks,
        Oracle
    }

    public enum QueryOperator
    {
        In,
        NotIn
    }
}

namespace SysaTro.Lib.Data.Core.Entities
{
    /// <summary>Base of every entity: key, audit columns and the soft-delete flag.</summary>
    public abstract class EntityBase<TKey>
    {
        public TKey Id { get; set; }
        public Guid CreatedBy { get; set; }
        public DateTime CreatedTime { get; set; }
        public Guid ModifiedBy { get; set; }
        public DateTime ModifiedTime { get; set; }
        public bool Deleted { get; set; }
        public Guid DeletedBy { get; set; }
        public DateTime DeletedTime { get; set; }
    }
}

namespace SysaTro.Lib.Data.Core
{
    public interface IUnitOfWork : IDisposable
    {
        IDbConnection Connection { get; }
        void Commit();
    }

    public class DbOptions
    {
        public SqlDialect Dialect { get; set; } = SqlDialect.MySql;
        public string ConnectionString { get; set; }
    }

    public class DbContextOptions
    {
        public DbOptions DbOptions { get; set; } = new DbOptions();
    }

    /// <summary>A transaction on one connection; Commit may be called more than once, Dispose without it rolls back.
    /// Read committed: the reads run on it see its own changes and what others have committed.</summary>
    public class UnitOfWork : IUnitOfWork
    {
        public UnitOfWork(DataConnection db, UnitOfWork outer = null)
        {
            Db = db;
            Outer = outer;
            Db.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public DataConnection Db { get; }

        /// <summary>The unit of work that was open in the flow when this one was opened.</summary>
        internal UnitOfWork Outer { get; }

        internal bool Disposed { get; private set; }

        public IDbConnection Connection => Db.OpenDbConnection();

        public void Commit()
        {
            Db.CommitTransaction();
            Db.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public void Dispose()
        {
            if (Disposed) return;
            Disposed = true;
            if (Db.Transaction != null) Db.RollbackTransaction();
            Db.Dispose();
        }
    }

    /// <summary>Base of the modules' database contexts: the tables are the entity classes of the context's assembly.</summary>
    public abstract class DbContext
    {
        private static readonly ConcurrentDictionary<Assembly, MappingSchema> Schemas = new ConcurrentDictionary<Assembly, MappingSchema>();
        private readonly AsyncLocal<UnitOfWork> _opened = new AsyncLocal<UnitOfWork>();

        protected DbContext(DbContextOptions options)
        {
            Options = options;
        }

        public DbContextOptions Options { get; }

        public IDbConnection NewConnection() => new MySqlConnection(Options.DbOptions.ConnectionString);

        /// <summary>Opens a unit of work; until it is disposed, the reads that the opener and its callees make with no
        /// unit of work given run on it.</summary>
        public IUnitOfWork NewUnitOfWork() => CallScope.Add(_opened.Value = new UnitOfWork(CreateDataConnection(), _opened.Value));

        /// <summary>The innermost unit of work opened in this flow and not disposed, or null.</summary>
        internal UnitOfWork OpenUnit
        {
            get
            {
                var unit = _opened.Value;
                while (unit is { Disposed: true }) unit = unit.Outer;
                return unit;
            }
        }

        public DataConnection CreateDataConnection()
        {
            var schema = Schemas.GetOrAdd(GetType().Assembly, BuildSchema);
            return new DataConnection(new DataOptions()
                .UseMySql(Options.DbOptions.ConnectionString, MySqlVersion.MariaDB10, MySqlProvider.MySqlConnector)
                .UseMappingSchema(schema));
        }

        /// <summary>Creates the table of every entity class that has none yet.</summary>
        public void CreateTables()
        {
            using var db = CreateDataConnection();
            var create = typeof(DbContext).GetMethod(nameof(CreateTable), BindingFlags.NonPublic | BindingFlags.Static);
            foreach (var type in EntityTypes(GetType().Assembly))
            {
                create.MakeGenericMethod(type).Invoke(null, new object[] { db });
            }
        }

        private static void CreateTable<T>(DataConnection db) where T : class
            => db.CreateTable<T>(tableOptions: TableOptions.CreateIfNotExists);

        public static IEnumerable<Type> EntityTypes(Assembly assembly)
            => assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericType && IsEntity(t));

        private static bool IsEntity(Type type)
        {
            for (var t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(EntityBase<>)) return true;
            }
            return false;
        }

        /// <summary>Table = class name less "Entity"; columns = writable scalar properties not marked [NotColumn]; Id is the identity key.</summary>
        private static MappingSchema BuildSchema(Assembly assembly)
        {
            var schema = new MappingSchema();
            var builder = new FluentMappingBuilder(schema);
            var map = typeof(DbContext).GetMethod(nameof(MapEntity), BindingFlags.NonPublic | BindingFlags.Static);
            foreach (var type in EntityTypes(assembly))
            {
                map.MakeGenericMethod(type).Invoke(null, new object[] { builder });
            }
            builder.Build();
            return schema;
        }

        private static void MapEntity<T>(FluentMappingBuilder builder)
        {
            var name = typeof(T).Name;
            var entity = builder.Entity<T>().HasTableName(name.EndsWith("Entity") ? name[..^"Entity".Length] : name);
            foreach (var prop in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var p = Expression.Parameter(typeof(T), "m");
                var member = Expression.Lambda<Func<T, object>>(Expression.Convert(Expression.Property(p, prop), typeof(object)), p);
                var column = entity.Property(member);
                var type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                if (!prop.CanWrite || !IsScalar(type) || prop.IsDefined(typeof(NotColumnAttribute)))
                {
                    column.IsNotColumn();
                    continue;
                }
                if (prop.Name == "Id")
                {
                    column.IsPrimaryKey().IsIdentity();
                    continue;
                }
                if (type == typeof(string)) column.HasDataType(DataType.Text);
                else if (type == typeof(decimal)) column.HasPrecision(18).HasScale(4);
                column.IsNullable(prop.PropertyType == typeof(string) || Nullable.GetUnderlyingType(prop.PropertyType) != null);
            }
        }

        private static bool IsScalar(Type type)
            => type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
               || type == typeof(DateTime) || type == typeof(Guid);
    }

    /// <summary>One call of the route: the account it runs for, whose id the data layer writes into the audit columns,
    /// and the units of work opened in it, which its end disposes (rolling back those left uncommitted).</summary>
    public sealed class CallScope : IDisposable
    {
        private static readonly AsyncLocal<CallScope> Current = new AsyncLocal<CallScope>();
        private readonly List<UnitOfWork> _units = new List<UnitOfWork>();

        public CallScope(ILoginInfo login)
        {
            Login = login;
            Current.Value = this;
        }

        private ILoginInfo Login { get; }

        /// <summary>The account of the current call, or the empty id outside a call.</summary>
        internal static Guid AccountId => Current.Value?.Login?.AccountId ?? Guid.Empty;

        internal static UnitOfWork Add(UnitOfWork unit)
        {
            Current.Value?._units.Add(unit);
            return unit;
        }

        public void Dispose() => _units.ForEach(u => u.Dispose());
    }
}
