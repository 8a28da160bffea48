/*
 * Hosts the example with controllers, Redis-backed services and the job and base-data middlewares,
 * and registers the handler for "example.changed".
 */
using EvtaNo.Core.Common;
using EvtaNo.Core.Common.Example;
using EvtaNo.Core.Common.ModelBinder;

var builder = WebApplication.CreateBuilder(args);

// Index 0 puts the string-trim binder ahead of the default binders.
builder.Services.AddControllers(options => options.ModelBinderProviders.Insert(0, new StringTrimModelBinderProvider(options.InputFormatters)));
builder.Services.AddHttpContextAccessor();
builder.Services.AddRedis()
    .AddBaseData()
    .AddBaseDataManager()
    .AddJobs()
    .AddEventManger()
    .RegistEvent<ExampleEventHandler>("example.changed")
    .AddRedisCaptcha()
    .AddIdGeneratorSetup()
    .AddWorkWeixinWebHook()
    .AddLazyServiceProvider();

var app = builder.Build();

app.UseJobMiddleware();
app.UseBaseDataManagerMiddleware();
app.Lifetime.RegisterApplicationExit();
app.MapControllers();

app.Run();
