/*
 * Checks the shared helper and extension methods of the common library, one area per test, pairing
 * normal input with null, empty or malformed input to pin down what each call returns. The types
 * at the top are fixtures. Color2 has one member with a Description and one without, PrivateMade
 * has only private constructors and carries a Job attribute, and Disposer records disposal and can
 * throw from Dispose. File tests work in a GUID-named folder under AppContext.BaseDirectory and
 * delete it at the end.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO.Compression;
using System.Linq.Expressions;
using System.Net;
using EvtaNo.Core.Common.Extension;
using EvtaNo.Core.Common.Helper;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace EvtaNo.Core.Common.Tests;

/// <summary>
/// GetDescription gives the attribute text for Red and an empty string for Blue.
/// </summary>
public enum Color2
{
    [Description("红色")] Red,
    Blue
}

/// <summary>
/// CreateInstance must reach these private constructors, and GetAttribute reads the Job attribute
/// back by its name.
/// </summary>
[Job("not.registered")]
public class PrivateMade
{
    private PrivateMade() { }
    private PrivateMade(string name) { Name = name; }
    public int ID { get; set; }
    public string Name { get; set; }
}

/// <summary>
/// Disposed is set before the optional throw, so a caller can see that Dispose ran even when it
/// threw.
/// </summary>
public class Disposer : IDisposable
{
    public bool Throw { get; init; }
    public bool Disposed { get; private set; }
    public void Dispose()
    {
        Disposed = true;
        if (Throw) throw new InvalidOperationException();
    }
}

public class HelperTests
{
    [Fact]
    public async Task Collections_PagesSetsDictionariesAndExpressions()
    {
        var pages = new List<int>();
        // 25 items in pages of 10 give counts 10, 10, 5 from the sync overload, then sums 55, 155,
        // 115 (1..10, 11..20, 21..25) from the async one.
        Enumerable.Range(1, 25).ToList().Page(10, list => pages.Add(list.Count));
        Enumerable.Range(1, 25).ToList().Page(10, list => { pages.Add(list.Sum()); return Task.CompletedTask; });
        Assert.Equal(new[] { 10, 10, 5, 55, 155, 115 }, pages);
        // Duplicates and order do not affect the comparison, so {1,1,2} equals {2,1}, while a
        // differing element makes the arrays unequal.
        Assert.True(System.IEnumerableExtension.Equals<int>(new[] { 1, 1, 2 }, new[] { 2, 1 }));
        Assert.False(System.IEnumerableExtension.Equals<int>(new[] { 1, 2 }, new[] { 1, 3 }));
        Assert.True(((int[])null).IsEmpty());
        Assert.True(new[] { 1 }.IsNotEmpty());
        Assert.False(new int[0].IsNotEmpty());
        // QueryFieldValue returns distinct values, so filtering {1,1,2} to values below 2 gives a
        // single 1.
        Assert.Equal("b", new[] { "a", "b" }.GetFieldValue(a => a, a => a != "a"));
        Assert.Equal(new[] { 1 }, new[] { 1, 1, 2 }.QueryFieldValue(a => a, a => a < 2));
        Assert.Equal("1-2", new[] { 1, 2 }.JoinString("-"));
        var seen = new List<int>();
        await new[] { 3, 4 }.ForEachAsync(async i => { await Task.Yield(); seen.Add(i); });
        Assert.Equal(new[] { 3, 4 }, seen);

        var dic = new Dictionary<string, string> { ["a"] = "1", ["n"] = null };
        // A key that is present but holds null returns null, not the default; only a missing key
        // falls back to the default.
        Assert.Equal(("1", null, "d"), (dic.GetOrDefault("a"), dic.GetOrDefault("n", "d"), dic.GetOrDefault("x", "d")));
        int made = 0;
        IDictionary<string, int> counts = new Dictionary<string, int>();
        // The factory runs only for a missing key, so the second call keeps 5 and made stays 1.
        Assert.Equal(5, counts.GetOrAdd("k", () => { made++; return 5; }));
        Assert.Equal(5, counts.GetOrAdd("k", () => { made++; return 6; }));
        Assert.Equal(1, made);
        dynamic dyn = new Dictionary<string, object> { ["Name"] = "x" }.ConvertToDynamicObject();
        Assert.Equal("x", (string)dyn.Name);

        Expression<Func<int, bool>> big = a => a > 5, even = a => a % 2 == 0;
        // Over 1..8 the combined And keeps 6 and 8, and Or keeps any number that is even or above
        // 5.
        var and = big.And(even).Compile();
        var or = big.Or(even).Compile();
        Assert.Equal(new[] { 6, 8 }, Enumerable.Range(1, 8).Where(and));
        Assert.Equal(new[] { 2, 4, 6, 7, 8 }, Enumerable.Range(1, 8).Where(or));

        // Null, empty and whitespace-only entries are dropped, and a null array comes back as
        // null.
        Assert.Equal(new[] { "a", "b" }, new[] { "a", " ", null, "", "b" }.RemoveEmptyStrings());
        Assert.Null(((string[])null).RemoveEmptyStrings());
    }

    /// <summary>
    /// Each row gives value, allowNullable, decimals and the expected result. Positive int, uint
    /// and long values pass, negatives fail, and zero or null pass only when allowNullable is true.
    /// </summary>
    [Theory]
    [InlineData(1, false, -1, true)]
    [InlineData(0, false, -1, false)]
    [InlineData(0, true, -1, true)]
    [InlineData(-1, true, -1, false)]
    [InlineData(3u, false, -1, true)]
    [InlineData(0u, false, -1, false)]
    [InlineData(7L, false, -1, true)]
    [InlineData(0L, true, -1, true)]
    [InlineData(null, false, -1, false)]
    [InlineData(null, true, -1, true)]
    public void UnsignedNumber_SingleValues(object value, bool allowNullable, int decimals, bool valid)
    {
        Assert.Equal(valid, new UnsignedNumberAttribute(decimals, allowNullable).IsValid(value));
    }

    [Fact]
    public void Validation_CollectionsDecimalsChecksAndRegexes()
    {
        // Checks by value rather than by scale: 1.50 passes with one decimal place because its
        // trailing zero adds nothing, while 1.55 fails, and zero still needs the allow flag.
        var one = new UnsignedNumberAttribute(1);
        Assert.True(one.IsValid(1.50m));
        Assert.False(one.IsValid(1.55m));
        Assert.False(one.IsValid(0m));
        Assert.True(new UnsignedNumberAttribute(true).IsValid(0m));
        // Lists are checked item by item: one zero fails the whole list, an empty list fails
        // unless the flag is set, and a string throws instead of returning false.
        Assert.True(new UnsignedNumberAttribute().IsValid(new List<int> { 1, 2 }));
        Assert.False(new UnsignedNumberAttribute().IsValid(new List<long> { 1, 0 }));
        Assert.False(new UnsignedNumberAttribute().IsValid(new List<uint>()));
        Assert.True(new UnsignedNumberAttribute(true).IsValid(new List<int>()));
        Assert.False(one.IsValid(new[] { 1m, 2.25m }));
        Assert.Throws<OBVOVANBaseException>(() => new UnsignedNumberAttribute().IsValid("1"));
        // Only a non-empty string array is valid.
        Assert.True(new StringArrayAttribute().IsValid(new[] { "a" }));
        Assert.False(new StringArrayAttribute().IsValid(new string[0]));
        Assert.False(new StringArrayAttribute().IsValid(null));

        Assert.Equal("x", Check.NotNull("x", "p"));
        Assert.Equal("值不能为null。（参数名：{0}）:p", Assert.Throws<OBVOVANArgumentNullException>(() => Check.NotNull<string>(null, "p")).Message);
        // A whitespace-only string raises the base exception with MsgCode 1001, while an empty
        // collection raises the argument-null type.
        Assert.Equal("1001", Assert.Throws<OBVOVANBaseException>(() => Check.NotEmpty(" ", "p")).MsgCode);
        Assert.Throws<OBVOVANArgumentNullException>(() => Check.NotEmpty(new int[0], "p"));
        // HasNoNull rejects a null element, HasNoEmpty also rejects a whitespace-only one, and a
        // passing HasNoEmpty returns its input.
        Assert.Throws<OBVOVANBaseException>(() => Check.HasNoNull(new[] { "a", null }, "p"));
        Assert.Throws<OBVOVANBaseException>(() => Check.HasNoEmpty(new[] { "a", " " }, "p"));
        Assert.Equal(new[] { "a" }, Check.HasNoEmpty(new[] { "a" }, "p"));

        // Each helper gets a matching sample and some a failing one: 256 is out of range for an
        // IPv4 octet, and the failing password has no uppercase letter or digit.
        Assert.True(RegexUtils.IsIPAddress("192.168.1.255"));
        Assert.False(RegexUtils.IsIPAddress("256.1.1.1"));
        Assert.True(RegexUtils.IsPhone("13812345678"));
        Assert.False(RegexUtils.IsPhone("12812345678"));
        Assert.True(RegexUtils.IsLoginName("abc1"));
        Assert.False(RegexUtils.IsLoginName("ab"));
        Assert.True(RegexUtils.IsEmployeeLoginName("张三abc"));
        Assert.True(RegexUtils.IsDomain("a-b.example.com"));
        Assert.True(RegexUtils.IsBoxNo("AB-123456"));
        Assert.True(RegexUtils.IsMatchPwdFormat("Abcdef12"));
        Assert.False(RegexUtils.IsMatchPwdFormat("abcdefgh"));
    }

    [Fact]
    public void Network_RegionsClientAddressesAndMyIP()
    {
        // A resolvable public address maps to a comma-joined region string and loopback maps to
        // the internal-network label. An unresolved address or text that is not an address gives
        // the unknown label.
        Assert.Equal("中国,广东省,广州市,电信", "202.96.128.86".IPConvertAddr());
        Assert.Equal("内网IP,内网IP", "127.0.0.1".IPConvertAddr());
        Assert.Equal("未知", "8.8.8.8".IPConvertAddr());
        Assert.Equal("未知", "not an ip".IPConvertAddr());

        var context = new DefaultHttpContext();
        // Both results are null until the connection has a RemoteIpAddress, and are then read from
        // it.
        Assert.Null(context.GetClientIpAddress());
        Assert.Null(context.GetClientIpCity());
        context.Connection.RemoteIpAddress = IPAddress.Parse("202.96.130.1");
        Assert.Equal("202.96.130.1", context.GetClientIpAddress());
        Assert.Equal("中国,广东省,广州市,电信", context.GetClientIpCity());

        var mine = NetHelper.MyIP();
        // MyIP may be null, and when it is not it must be a non-loopback IPv4 address.
        Assert.True(mine == null || (mine.IsIPv4() && !IPAddress.IsLoopback(mine)));
        Assert.NotEmpty(NetHelper.GetIPs());
    }

    [Fact]
    public void Models_BoxNumbersOptionsPagesMessagesAndDescriptions()
    {
        // A range with prefix P expands each number to P, then U, then six padded digits, and a
        // full-width dash also works. An input already starting with U just gets P in front, the
        // other cases below come back unchanged as a single item, and blank input gives none.
        Assert.Equal(new[] { "PU000001", "PU000002", "PU000003" }, BoxNoHelper.SplitBoxNo("1-3", "P"));
        Assert.Equal(new[] { "PU000009", "PU000010" }, BoxNoHelper.SplitBoxNo("9－10", "P"));
        Assert.Equal(new[] { "PU000123" }, BoxNoHelper.SplitBoxNo("U000123", "P"));
        Assert.Equal(new[] { "3-1" }, BoxNoHelper.SplitBoxNo("3-1", "P"));
        Assert.Equal(new[] { "0-2" }, BoxNoHelper.SplitBoxNo("0-2", "P"));
        Assert.Equal(new[] { "12345-12346" }, BoxNoHelper.SplitBoxNo("12345-12346", "P"));
        Assert.Equal(new[] { "ABC" }, BoxNoHelper.SplitBoxNo("ABC", "P"));
        Assert.Empty(BoxNoHelper.SplitBoxNo(" ", "P"));

        // Options are pipe-separated value,text pairs: a repeated value keeps its first pair and
        // an item without a comma is dropped.
        var options = "1,a|2,b|1,c|bad".ToOptionals();
        Assert.Equal(new[] { ("1", "a"), ("2", "b") }, options.Select(o => (o.Value, o.Text)));
        Assert.Equal(new[] { ("1", "a") }, "1,a".ToOptionals().Select(o => (o.Value, o.Text)));

        // 21 items at 10 per page give 3 pages, while the page number 2 and the two items pass
        // through unchanged.
        var page = new List<int> { 1, 2 }.ToPageModel(2, 10, 21);
        Assert.Equal((3, 2, 2), (page.pageCount, page.page, page.data.Count));
        Assert.Equal(0, new PageModel<int>().pageCount);

        // Success fills msg with "success" and sets the 200 status code, while Fail carries the
        // given message with default data.
        var ok = MessageModel<int>.Success(5);
        Assert.Equal((true, "success", 5, MessageModelStatusCode.Code200), (ok.success, ok.msg, ok.data, ok.status));
        var fail = MessageModel<string>.Fail("bad");
        Assert.Equal((false, "bad", null), (fail.success, fail.msg, fail.data));

        Assert.Equal("红色", Color2.Red.GetDescription());
        Assert.Equal("", Color2.Blue.GetDescription());
        Assert.Equal("", ((object)null).GetDescription());
        // GetAttribute returns the class-level attribute, or null for a type without one.
        Assert.Equal("not.registered", typeof(PrivateMade).GetAttribute<JobAttribute>().Name);
        Assert.Null(new Counter().GetAttribute<JobAttribute>());
    }

    [Fact]
    public void Files_SaveZipAndExport()
    {
        // The saved path is resolved under AppContext.BaseDirectory, which is where the bytes are
        // read back and the folder is deleted.
        var folder = "files-" + Guid.NewGuid().ToString("N");
        FileHelper.SaveFile(new MemoryStream(new byte[] { 1, 2, 3 }), Path.Combine(folder, "src"), "a.bin");
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, folder, "src", "a.bin")));

        // Entries are named relative to the zipped src folder, so its one file appears as a.bin; a
        // missing folder gives null instead of a stream.
        using (var zip = ZipHelper.ZipDirectory(folder, "src", "out.zip"))
        using (var archive = new ZipArchive(zip))
        {
            Assert.Equal("a.bin", Assert.Single(archive.Entries).FullName);
        }
        Assert.Null(ZipHelper.ZipDirectory(folder, "missing", "x.zip"));
        Directory.Delete(Path.Combine(AppContext.BaseDirectory, folder), true);

        var result = new MemoryStream(new byte[] { 9 }).ExportFileStream("r.xls");
        Assert.Equal(("r.xls", "application/octet-stream"), (result.FileDownloadName, result.ContentType));
    }

    [Fact]
    public void Reflection_SubclassesInstancesPropertiesAssembliesAndDisposal()
    {
        // Only concrete implementations are listed, so the abstract one is left out.
        Assert.Contains(typeof(DictJob), typeof(IJob).GetAllSubclasses());
        Assert.DoesNotContain(typeof(AbstractJob), typeof(IJob).GetAllSubclasses());
        // Value types get their default, string gets an empty string, and arguments select a
        // matching constructor, private ones included.
        Assert.Equal(0, typeof(int).CreateInstance());
        Assert.Equal("", typeof(string).CreateInstance());
        Assert.Equal(DateTime.MinValue, typeof(DateTime).CreateInstance());
        Assert.IsType<PrivateMade>(typeof(PrivateMade).CreateInstance());
        Assert.Equal("ab", ((List<string>)typeof(List<string>).CreateInstance(new object[] { new[] { "ab" } }))[0]);
        Assert.Equal("n", ((PrivateMade)typeof(PrivateMade).CreateInstance(new object[] { "n" })).Name);
        // Names match ignoring case, the result follows the requested order, unknown names are
        // skipped, and a null list gives nothing.
        Assert.Equal(new[] { "Name", "ID" }, typeof(PrivateMade).GetProperties(new List<string> { "name", "id", "none" }).Select(p => p.Name));
        Assert.Empty(typeof(PrivateMade).GetProperties((List<string>)null));

        Assert.Contains(typeof(HelperTests).Assembly, typeof(HelperTests).Assembly.GetAllLoadedAssembly());
        Assert.Contains(AppDomain.CurrentDomain.GetReferanceAssemblies(), a => a.GetName().Name == "Newtonsoft.Json");

        var first = new Disposer { Throw = true };
        var second = new Disposer();
        // Non-disposable arguments are skipped and disposal continues after one Dispose throws, so
        // both objects end up disposed. In this call and the logger overload below, the thrown
        // exception does not reach the test.
        ObjectUtilities.DisposeSafely(first, "not disposable", second);
        Assert.True(first.Disposed && second.Disposed);
        var logged = new Disposer { Throw = true };
        ObjectUtilities.DisposeSafely(Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance, logged);
        Assert.True(logged.Disposed);
    }

    [Fact]
    public void ChineseGenerator_StaysInRangeAndLength()
    {
        // Every character lies within the asserted code point range, and a min and max give a
        // length between them inclusive. A zero length or a min above the max throws
        // ArgumentException.
        var text = ChineseGeneratorHelper.GenerateChineseString(50);
        Assert.Equal(50, text.Length);
        Assert.All(text, c => Assert.InRange(c, '\u4E00', '\u5F20'));
        Assert.InRange(ChineseGeneratorHelper.GenerateChineseString(2, 4).Length, 2, 4);
        Assert.Equal(3, ChineseGeneratorHelper.GenerateChineseString(3, 3).Length);
        Assert.Throws<ArgumentException>(() => ChineseGeneratorHelper.GenerateChineseString(0));
        Assert.Throws<ArgumentException>(() => ChineseGeneratorHelper.GenerateChineseString(4, 2));
    }
}
