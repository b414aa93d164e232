using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SysaTro.Lib.Auth.Abstractions;
using SysaTro.Lib.Config.Abstractions;
using SysaTro.Lib.Excel.Abstractions;
using SysaTro.Lib.Mapper.AutoMapper;
using SysaTro.Lib.OSS.Abstractions;

// The back end's start: registers the repositories and services, builds the mapper, creates the tables and
// serves every service method over one route, POST /api/{service}/{method}, with the arguments by name in the body.
var builder = WebApplication.CreateBuilder(args);
var settings = builder.Configuration;
var assembly = typeof(Program).Assembly;
var services = builder.Services;

services.AddHttpContextAccessor();
services.AddSingleton(new DbContextOptions { DbOptions = { ConnectionString = settings.GetConnectionString("Default") } });
var contextTypes = assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.IsSubclassOf(typeof(DbContext))).ToList();
contextTypes.ForEach(t => services.AddSingleton(t));
services.AddSingleton<IConfigProvider>(new ConfigProvider(type => settings.GetSection(type.Name).Get(type)));
services.AddSingleton<IExcelHandler>(new ExcelHandler(Path.GetFullPath(settings["Files:ExcelPath"])));
services.AddSingleton<IFileStorageProvider>(new LocalFileStorageProvider(Path.GetFullPath(settings["Files:StoragePath"])));
services.AddScoped<ILoginInfo>(sp =>
{
    // The sign-in service is not part of this program: the caller names its account in headers, else the settings' account.
    var headers = sp.GetRequiredService<IHttpContextAccessor>().HttpContext?.Request.Headers;
    return new LoginInfo
    {
        AccountId = Guid.TryParse(headers?["X-Account-Id"], out var id) ? id : Guid.Parse(settings["Login:AccountId"]),
        AccountName = headers?["X-Account-Name"].FirstOrDefault() ?? settings["Login:AccountName"]
    };
});
var mapperConfigs = assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && typeof(IMapperConfig).IsAssignableFrom(t))
    .Select(t => (IMapperConfig)Activator.CreateInstance(t)).ToList();
services.AddSingleton(new MapperConfiguration(cfg => mapperConfigs.ForEach(c => c.Bind(cfg))).CreateMapper());

var serviceInterfaces = new Dictionary<string, Type>();
foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(IMapperConfig).IsAssignableFrom(t)))
{
    foreach (var face in type.GetInterfaces().Where(i => i.Assembly == assembly))
    {
        services.AddScoped(face, type);
        // Repositories and the Cms/Common members are there for injection; the route serves the application's services.
        if (face.Namespace.StartsWith("SysaTro.Module.Wms.Application")) serviceInterfaces[face.Name.Substring(1)] = face;
    }
}

var app = builder.Build();
contextTypes.ForEach(t => ((DbContext)app.Services.GetRequiredService(t)).CreateTables());

app.MapPost("/api/{service}/{method}", async (string service, string method, HttpContext http) =>
{
    if (!serviceInterfaces.TryGetValue(service, out var face)) return Results.NotFound();
    var body = JObject.Parse(await new StreamReader(http.Request.Body).ReadToEndAsync() is var text && text.Trim().Length > 0 ? text : "{}");
    var given = new HashSet<string>(body.Properties().Select(p => p.Name), StringComparer.OrdinalIgnoreCase);
    // Of the overloads with that name, the one whose parameters the body names best, needing none it leaves out.
    var target = face.GetMethods().Concat(face.GetInterfaces().SelectMany(i => i.GetMethods()))
        .Where(m => m.Name.Equals(method, StringComparison.OrdinalIgnoreCase))
        .Where(m => m.GetParameters().All(p => p.IsOptional || given.Contains(p.Name)))
        .OrderByDescending(m => m.GetParameters().Count(p => given.Contains(p.Name)))
        .ThenBy(m => m.GetParameters().Length)
        .FirstOrDefault();
    if (target == null) return Results.NotFound();

    var args = new List<object>();
    foreach (var parameter in target.GetParameters())
    {
        var token = body.GetValue(parameter.Name, StringComparison.OrdinalIgnoreCase);
        var arg = token == null ? parameter.DefaultValue : token.ToObject(parameter.ParameterType);
        var errors = new List<ValidationResult>();
        if (arg != null && !parameter.ParameterType.IsPrimitive && !Validator.TryValidateObject(arg, new ValidationContext(arg), errors, true))
        {
            return Reply(ResultModel.Failed(errors[0].ErrorMessage));
        }
        args.Add(arg);
    }

    var instance = http.RequestServices.GetRequiredService(face);
    // The units of work that the call opens and leaves open are disposed when it ends; its rows carry the login's account.
    using var call = new CallScope(http.RequestServices.GetRequiredService<ILoginInfo>());
    object result;
    try
    {
        result = target.Invoke(instance, args.ToArray());
        if (result is Task task)
        {
            await task;
            result = task.GetType().GetProperty("Result")?.GetValue(task);
        }
    }
    catch (Exception ex)
    {
        var error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
        return Results.Content(JsonConvert.SerializeObject(ResultModel.Failed(error.Message)), "application/json", null, StatusCodes.Status500InternalServerError);
    }
    return Reply(result);
});

app.Run();

static IResult Reply(object result)
    => Results.Content(JsonConvert.SerializeObject(result, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore }), "application/json");

public partial class Program
{
}
