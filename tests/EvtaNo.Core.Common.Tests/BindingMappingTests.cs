/*
 * Starts a test host with the string-trim binder and checks that trimming reaches query, simple
 * and body values but not headers. It checks that ActionModelStateInvalidFilter answers invalid
 * queries with a failed message. It then checks the mapping helpers (MapTo, MapToList,
 * DataReaderMapTo, prefixed Mapper) and the object and list extensions (Clone, GroupByAndSum,
 * ToDataTable, RandomTake, Exists).
 */
using System.Data;
using System.Net.Http.Json;
using EvtaNo.Core.Common.Filters;
using EvtaNo.Core.Common.ModelBinder;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace EvtaNo.Core.Common.Tests;

public class BodyModel
{
    public string Name { get; set; }
    public string Code { get; set; }
    public int Count { get; set; }
    /// <summary>
    /// Label is read-only and computed, so binding never sets it.
    /// </summary>
    public string Label => Name + Code;
}

public class BindingTestController : Controller
{
    [HttpGet("/test/bind/string")]
    public string Simple(string name, [FromServices] IServiceProvider services) => "[" + name + "]";

    [HttpPost("/test/bind/header")]
    public string Header([FromHeader(Name = "X-Tag")] string tag, [FromBody] string text) => tag + "|" + text;

    [HttpPost("/test/bind/body")]
    public BodyModel Body([FromBody] BodyModel model) => model;

    [HttpGet("/test/bind/query"), ActionModelStateInvalidFilter]
    public KeyWordRequestModel Query(KeyWordRequestModel model) => model;
}

public class BindingMappingTests
{
    /// <summary>
    /// Registers the binder at index 0, as Program does.
    /// </summary>
    private static Task<TestWebHost> StartAsync() => TestWebHost.StartAsync(
        s => s.Configure<MvcOptions>(o => o.ModelBinderProviders.Insert(0, new StringTrimModelBinderProvider(o.InputFormatters))),
        app => app.MapControllers());

    [Fact]
    public async Task StringTrimModelBinder_TrimsSimpleBodyAndQueryModels()
    {
        await using var host = await StartAsync();

        // "  a b  " becomes "a b": the edges are trimmed and the inner space kept.
        Assert.Equal("[a b]", await host.Client.GetStringAsync("/test/bind/string?name=%20%20a%20b%20%20"));

        var body = await (await host.Client.PostAsJsonAsync("/test/bind/body", new BodyModel { Name = "  x ", Code = " y", Count = 3 })).Content.ReadFromJsonAsync<BodyModel>();
        // String properties are trimmed inside the body and the int is left alone.
        Assert.Equal(("x", "y", 3), (body.Name, body.Code, body.Count));
        var request = new HttpRequestMessage(HttpMethod.Post, "/test/bind/header") { Content = JsonContent.Create("t") };
        request.Headers.Add("X-Tag", "h");
        // The header "h" and the JSON string "t" pass through unchanged.
        Assert.Equal("h|t", await (await host.Client.SendAsync(request)).Content.ReadAsStringAsync());

        var query = await host.Client.GetFromJsonAsync<KeyWordRequestModel>("/test/bind/query?keyWords=%20k%20&pageIndex=3&pageSize=20");
        // " k " in the query binds as "k" on the model.
        Assert.Equal(("k", 3, 20), (query.KeyWords, query.PageIndex, query.PageSize));
    }

    [Fact]
    public async Task ActionModelStateInvalidFilter_AnswersTheErrors()
    {
        await using var host = await StartAsync();

        // pageIndex=0 is invalid, yet the filter answers 200 with success false.
        var response = await host.Client.GetAsync("/test/bind/query?pageIndex=0");
        Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);
        var message = (await response.Content.ReadAsStringAsync()).ToJsonObject<MessageModel<string>>();
        Assert.False(message.success);
        Assert.False(string.IsNullOrEmpty(message.msg));
        // The message text equals the single PageIndex error.
        Assert.Equal(message.msg, Assert.Single(message.errors["PageIndex"]));
        var later = (await host.Client.GetStringAsync("/test/bind/query?keyWords=x&pageSize=-2")).ToJsonObject<MessageModel<string>>();
        Assert.Equal(later.msg, Assert.Single(later.errors["PageSize"]));

        var valid = await host.Client.GetFromJsonAsync<KeyWordRequestModel>("/test/bind/query");
        // With no query, the defaults 1 and 10 apply.
        Assert.Equal((1, 10), (valid.PageIndex, valid.PageSize));
    }

    public class Source
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal? Price { get; set; }
        public List<string> Tags { get; set; }
    }

    public class Target
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal? Price { get; set; }
    }

    /// <summary>
    /// These p_ properties exercise Mapper's name prefix.
    /// </summary>
    public class Prefixed
    {
        public int p_Id { get; set; }
        public string p_Name { get; set; }
    }

    /// <summary>
    /// Int, long and decimal columns exercise summing of each type.
    /// </summary>
    public class Line
    {
        public string Group { get; set; }
        public int Count { get; set; }
        public long Total { get; set; }
        public decimal Amount { get; set; }
    }

    [Fact]
    public void Mapping_CopiesByName()
    {
        var source = new Source { Id = 1, Name = "a", Price = 2.5m, Tags = new() { "t" } };
        // Tags is skipped because Target has no such property.
        Assert.Equal("a", source.MapTo<Target>().Name);
        var existing = new Target { Id = 9 };
        // Mapping into an existing object returns that same instance and overwrites Id 9 with 1.
        Assert.Same(existing, source.MapTo(existing));
        Assert.Equal(1, existing.Id);
        // A null source maps to null.
        Assert.Null(((object)null).MapTo<Target>());

        Assert.Equal(new[] { 1, 2 }, new List<Source> { source, new() { Id = 2 } }.MapToList<Target>().Select(a => a.Id));
        Assert.Empty(new List<Source>().MapToList<Target>());
        Assert.Equal(2.5m, new[] { source }.MapToList<Source, Target>().Single().Price);
        Assert.Equal("a", source.MapToDic()["Name"]);

        var table = new DataTable();
        table.Columns.Add("Id", typeof(int));
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Price", typeof(decimal));
        table.Rows.Add(1, "x", 1.5m);
        table.Rows.Add(2, "y", DBNull.Value);
        var rows = table.CreateDataReader().DataReaderMapTo<Target>().ToList();
        // The DBNull in row 2 maps to a null Price.
        Assert.Equal(new[] { (1, "x", (decimal?)1.5m), (2, "y", null) }, rows.Select(a => (a.Id, a.Name, a.Price)));

        // With prefix "p_", Target.Id fills p_Id; the reverse call strips the prefix, and "" maps
        // by plain names.
        var prefixed = EntityMapping.Mapper<Prefixed, Target>("p_", new Target { Id = 4, Name = "n" });
        Assert.Equal((4, "n"), (prefixed.p_Id, prefixed.p_Name));
        Assert.Equal(4, EntityMapping.Mapper<Target, Prefixed>("p_", prefixed).Id);
        Assert.Equal("a", EntityMapping.Mapper<Target, Source>("", source).Name);
    }

    [Fact]
    public void ObjectAndListExtensions()
    {
        var source = new Source { Id = 1, Tags = new() { "t" } };
        // The clone is deep: a tag added to it leaves the source with one.
        var clone = source.Clone();
        clone.Tags.Add("u");
        Assert.Single(source.Tags);
        Assert.Equal(2, new List<Source> { source, source }.Clone().Count);

        var lines = new List<Line>
        {
            new() { Group = "a", Count = 1, Total = 10, Amount = 1.5m },
            new() { Group = "b", Count = 2, Total = 20, Amount = 2m },
            new() { Group = "a", Count = 3, Total = 30, Amount = 0.5m },
        };
        // Group a sums to Count 1+3=4, Total 10+30=40 and Amount 1.5+0.5=2.0; group b is its
        // single row.
        var sums = lines.GroupByAndSum(new() { "Group" }, new() { "Count", "Total", "Amount" });
        Assert.Equal(new[] { ("a", 4, 40L, 2.0m), ("b", 2, 20L, 2m) }, sums.Select(a => (a.Group, a.Count, a.Total, a.Amount)));
        var names = new List<Source> { new() { Id = 1, Name = "a" }, new() { Id = 1, Name = "b" } };
        // Naming a string property as a sum column throws.
        Assert.Throws<OBVOVANBaseException>(() => names.GroupByAndSum(new() { "Id" }, new() { "Name" }));
        // Nullable decimals sum too: 1+2 gives 3.
        Assert.Equal(3m, new List<Target> { new() { Id = 1, Price = 1m }, new() { Id = 1, Price = 2m } }.GroupByAndSum(new() { "Id" }, new() { "Price" }).Single().Price);

        var table = new List<Target> { new() { Id = 1, Price = null }, new() { Id = 2, Price = 3m } }.ToDataTable();
        // A decimal? column becomes decimal, with null stored as DBNull.
        Assert.Equal(typeof(decimal), table.Columns["Price"].DataType);
        Assert.Equal(DBNull.Value, table.Rows[0]["Price"]);
        Assert.Equal(3m, table.Rows[1]["Price"]);

        var numbers = Enumerable.Range(1, 10).ToList();
        // Four distinct items are taken from the list.
        var taken = numbers.RandomTake(4);
        Assert.Equal(4, taken.Distinct().Count());
        Assert.All(taken, n => Assert.Contains(n, numbers));
        // Asking for more items than the list holds returns the same list instance.
        Assert.Same(numbers, numbers.RandomTake(11));

        // The match ignores case but must cover the whole string.
        Assert.True(new List<string> { "Abc" }.Exists("aBC"));
        Assert.False(new List<string> { "Abc" }.Exists("ab"));
    }
}
