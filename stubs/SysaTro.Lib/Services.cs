// Replaces the missing SysaTro.Lib framework: configuration, the signed-in account and the mapper configuration.
// The sign-in service is not rebuilt: LoginInfo is a plain stand-in that names the current account.
using System;
using System.Collections.Concurrent;
using AutoMapper;

namespace SysaTro.Lib.Config.Abstractions
{
    public interface IConfigProvider
    {
        T Get<T>() where T : class, new();
    }

    /// <summary>Hands out one configuration object of each type, made once by the program's loader (e.g. from its settings).</summary>
    public class ConfigProvider : IConfigProvider
    {
        private readonly ConcurrentDictionary<Type, object> _configs = new ConcurrentDictionary<Type, object>();
        private readonly Func<Type, object> _load;

        public ConfigProvider(Func<Type, object> load)
        {
            _load = load;
        }

        public T Get<T>() where T : class, new() => (T)_configs.GetOrAdd(typeof(T), t => _load(t) ?? new T());
    }
}

namespace SysaTro.Lib.Auth.Abstractions
{
    public enum AccountType
    {
        Admin,
        User
    }

    public interface ILoginInfo
    {
        Guid AccountId { get; }
        string AccountName { get; }
    }

    /// <summary>Stand-in for the sign-in service: the account that the program names for the current request.</summary>
    public class LoginInfo : ILoginInfo
    {
        public Guid AccountId { get; set; }
        public string AccountName { get; set; }
    }
}

namespace SysaTro.Lib.Mapper.AutoMapper
{
    public interface IMapperConfig
    {
        void Bind(IMapperConfigurationExpression cfg);
    }
}
