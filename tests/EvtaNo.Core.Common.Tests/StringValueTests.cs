/*
 * Pins the behaviour of the string, conversion, date, decimal and boolean extensions by exact
 * expected output. Each assertion is a small worked case, most of them an edge: null or blank
 * input, repeated affixes, case differences, out-of-range values and fallbacks.
 */
using System.Data;
using EvtaNo.Core.Common.Security;
using Xunit;

namespace EvtaNo.Core.Common.Tests;

public class StringValueTests
{
    [Fact]
    public void StringExtension_TrimEnsureAndFormat()
    {
        Assert.Equal("a.txt", "a".EnsureEnd(".txt"));
        // The ending is compared without case, so ".TXT" already counts, and a null string gives
        // the ending alone.
        Assert.Equal("a.TXT", "a.TXT".EnsureEnd(".txt"));
        Assert.Equal(".txt", ((string)null).EnsureEnd(".txt"));
        Assert.Equal("ab", "abcdef".EnsureLength(2));
        Assert.Null(((string)null).FirstCharToLowerCase());
        // Prefixes are stripped repeatedly, so "ababc" loses "ab" twice. With two prefixes, both
        // are removed in any order until neither matches.
        Assert.Equal("c", "ababc".TrimStart("ab"));
        Assert.Equal("c", "xyabxyc".TrimStart("ab", "xy"));
        Assert.Equal("1.5", "1.500".TrimEnd("0"));
        // Suffixes are also removed repeatedly and without case. Null and empty suffixes are
        // ignored.
        Assert.Equal("a", "a.zip.ZIP".TrimEnd(".zip"));
        Assert.Equal("abc", "abc".TrimEnd(null, "c"));
        Assert.Equal("2.5", "2.5000".TrimEnd("0", ""));

        var when = new DateTime(2024, 1, 2, 3, 4, 5);
        Assert.Equal("at 2024-01-02 03:04:05 / 2024", "at {0} / {1:yyyy}".FormatStr(when, when));
        // Commas, spaces, full-width semicolons, tabs and the enumeration comma all act as
        // separators, and a run of them collapses to one "|". Only the first five characters are
        // checked.
        Assert.Equal("a|b|c", "a, b；；c\t、d".ConvertSplitChar("|")[..5]);
        // Keys are lower-cased. The first argument follows a colon, and later ones are joined with
        // underscores.
        Assert.Equal("user:5_a", "User".ToCacheKey(5, "a"));
        Assert.Equal("user", "User".ToCacheKey());
        // The name is matched without case, and the value is returned still URL-encoded. A missing
        // name gives "".
        Assert.Equal("v%201", "http://x/y?a=1&key=v%201&b=2".GetUrlParamsValue("KEY"));
        Assert.Equal("", "http://x/y?a=1".GetUrlParamsValue("key"));
        // The dot in "a.b" is matched literally, so "axb" is not taken for it.
        Assert.Equal("1", "?axb=2&a.b=1".GetUrlParamsValue("a.b"));
        Assert.Equal(new[] { "A1", "A2", "A3" }, "A1, ,A2，A3".SplitHawbCode());
        Assert.Empty(" ".SplitHawbCode());
        // Repeated and trailing slashes are dropped, while a leading one stays as the root.
        Assert.Equal(Path.Combine("a", "b", "c"), "a//b/c/".ToFilePath());
        Assert.Equal(Path.Combine("/a", "b", "c"), "/a//b/c/".ToFilePath());
        Assert.Equal(Path.Combine("/base", "x", "y"), "/base/".CombinePath("/x/y"));

        var cname = "Shop.Example.COM".ToCName();
        // The name is lower-cased with its dots turned into hyphens. It is then suffixed with the
        // first 10 hex digits of the MD5 of the lower-cased name with its dots turned into '#'.
        // Both spellings give the same result.
        Assert.Equal("shop-example-com-" + MD5Helper.MD5String("shop#example#com")[..10], cname);
        Assert.Equal(cname, "shop.example.com".ToCName());
    }

    [Fact]
    public void StringExtension_LogsAnonymisingSearchAndConversion()
    {
        Assert.Equal("名称【a】改为【b】", "名称".ToLog("a", "b"));
        // Passing true prefixes the text with "<br/>", and a null old value is written as "(空)" in
        // place of brackets.
        Assert.Equal("<br/>名称(空)改为【b】", "名称".ToLog(null, "b", true));
        Assert.Equal("", "名称".ToLog("a", "a"));
        // Null numbers count as 0, so null to 0 logs nothing while null to 5 logs 0 to 5.
        Assert.Equal("数量【0】改为【5】", "数量".ToLog((int?)null, 5));
        Assert.Equal("", "数量".ToLog((long?)null, 0L));
        Assert.Equal("金额【1.5】改为【0】", "金额".ToLog(1.5m, (decimal?)null));
        Assert.Equal("备注：x", "备注".ToLog("x"));
        Assert.Equal("", "备注".ToLog(" "));
        Assert.Equal("备注", "备注".ToLogAppend(""));
        Assert.Equal("备注：(空)", "备注".ToLogAppendAndNull(null));

        var log = new LogContentBuilder()
            .Append("名称", "a", "b")
            .Append("数量", (int?)null, 0)
            .Append("金额", (decimal?)2m, null)
            .Append("编号", (long?)1, 2)
            .Append("日期", (DateTime?)null, (DateTime?)null)
            .Append("  ");
        // Entries with no change are left out: null to 0, two null dates and a blank line. The
        // rest are joined with the separator given, and an empty builder gives "".
        Assert.Equal("名称【a】改为【b】;金额【2】改为【0】;编号【1】改为【2】", log.ToString(";"));
        Assert.Equal(string.Empty, new LogContentBuilder().ToString());

        // Three characters keep the first and last, and five keep the first two and the last.
        // Phone mode keeps the first three and last four, and two characters stay as they are.
        Assert.Equal("张*三", "张小三".ToAnonymous());
        Assert.Equal("欧阳**锋", "欧阳小小锋".ToAnonymous());
        Assert.Equal("138****5678", "13812345678".ToAnonymous(true));
        Assert.Equal("ab", "ab".ToAnonymous());

        Assert.True("hello world".SearchKeywords(new[] { "xyz", "wor" }));
        // These cases need matching to resume correctly after a partial match: in "aaab", the
        // match for "aab" starts at the second character.
        Assert.True("aaab".SearchKeywords(new[] { "aab" }));
        Assert.True("abcabd".SearchKeywords(new[] { "abd" }));
        Assert.False("hello".SearchKeywords(new[] { "hex" }));
        // Empty text or null keywords give false.
        Assert.False("".SearchKeywords(new[] { "a" }));
        Assert.False("abc".SearchKeywords(null));

        Assert.Equal("", " ".Obfuscated());
        Assert.Equal("3C36", "abc".Obfuscated());
        Assert.Equal("3C", "ab".Obfuscated());

        // Converts between traditional and simplified characters.
        Assert.Equal("中国人说话", "中國人說話".ToSimplified());
        Assert.Equal("簡體", "简体".ToTraditional());
    }

    [Fact]
    public void TypeConvertExtension_ConvertsOrFallsBack()
    {
        Assert.Equal(3, "3".ObjToInt());
        Assert.Equal(7, "x".ObjToInt(7));
        Assert.Equal(7, DBNull.Value.ObjToInt(7));
        Assert.Equal(0, ((object)null).ObjToInt());
        Assert.Equal(5u, "5".ObjToUint());
        // Values outside the target range, such as -1 for uint or 40000 for short, fall back to
        // the default instead of wrapping.
        Assert.Equal(0u, "-1".ObjToUint());
        Assert.Equal((short)0, "40000".ObjToInt16());
        // The long is parsed exactly, beyond what a double could hold.
        Assert.Equal(9007199254740993L, "9007199254740993".ObjToInt64());
        Assert.Equal(1.5, "1.5".ObjToDouble());
        Assert.Equal(2.25m, "2.25".ObjToDecimal());
        Assert.Equal(1m, DBNull.Value.ObjToDecimal(1m));
        Assert.Equal("a", " a ".ObjToString());
        Assert.Equal("d", ((object)null).ObjToString("d"));
        Assert.Equal(new DateTime(2024, 2, 3), "2024-02-03".ObjToDate());
        Assert.Equal(DateTime.MinValue, "no".ObjToDate());
        Assert.True("TRUE".ObjToBool());
        // Only the text true, in any case, counts as true; "1" does not.
        Assert.False("1".ObjToBool());
        Assert.True(DBNull.Value.ObjToBool(true));

        // Duplicate header names get numbered, so A, A become A1, A2. Blank lines and rows of only
        // blanks are skipped, while an empty cell within a row is kept as "".
        var table = "A,A,B\n\n1,2,3\n , ,\n4,,6".StrToDataTable(new[] { "\n" }, new[] { "," });
        Assert.Equal(new[] { "A1", "A2", "B" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(2, table.Rows.Count);
        Assert.Equal(new object[] { "4", "", "6" }, table.Rows[1].ItemArray);
        var noHeader = "1;2\n3;4".StrToDataTable(new[] { "\n" }, new[] { ";" }, false);
        // Without a header, columns are named Column plus a zero-based index, so the second is
        // Column1.
        Assert.Equal(("Column1", 2), (noHeader.Columns[1].ColumnName, noHeader.Rows.Count));
        Assert.Null(" ".StrToDataTable(new[] { "\n" }, new[] { "," }));
        // A leading empty cell is kept as "".
        Assert.Equal(new object[] { "", "2", "3" }, ",2,3\n,2,3".StrToDataTable(new[] { "\n" }, new[] { "," }, false).Rows[0].ItemArray);
    }

    [Fact]
    public void DateDecimalBooleanAndColumnNames()
    {
        var now = new DateTime(2024, 5, 20, 10, 11, 12, 345);
        Assert.True(now.Between(now.AddSeconds(-1), now.AddSeconds(1)));
        // Between excludes its start bound.
        Assert.False(now.Between(now, now.AddSeconds(1)));
        // The seconds timestamp loses milliseconds, while the millisecond one keeps them.
        Assert.Equal(now.Trim(DateTimeTrimMode.KeepSecond), now.ToUnixTimestampBySeconds().ToLocalTimeDateBySeconds());
        Assert.Equal(now, now.ToUnixTimestampByMilliseconds().ToLocalTimeDateByMilliseconds());
        Assert.Equal(now.Trim(), (now.ToUnixTimestampByMilliseconds() + "").ToLocalTimeDate());
        Assert.Equal(345, now.Trim(DateTimeTrimMode.KeepMillisecond).Millisecond);
        Assert.Equal(new DateTime(2024, 5, 20, 10, 11, 0), now.Trim(DateTimeTrimMode.KeepMinute));
        Assert.Equal(new DateTime(2024, 5, 20, 10, 0, 0), now.Trim(DateTimeTrimMode.KeepHour));
        Assert.Equal("2024-05-20 10:11:12", now.ToStr());
        Assert.Equal(new DateTime(2024, 5, 20, 23, 59, 59), now.ToEndTime());
        // Counts whole elapsed days: 47 hours back is 1 day, although the calendar dates are two
        // apart.
        Assert.Equal(1, now.DateDiffDays(now.AddHours(-47)));

        Assert.Equal(new DateTime(2024, 5, 20), now.GetCurrentMonday());
        // Weeks start on Monday, so Sunday the 26th maps back to Monday the 20th.
        Assert.Equal(new DateTime(2024, 5, 20), new DateTime(2024, 5, 26, 8, 0, 0).GetCurrentMonday());
        // -1 gives this week so far and 0 gives this month so far. A positive n runs from the
        // first of the month n months back to the end of last month: 2 from 20 May gives 1 March
        // to 30 April 23:59:59. Values below -1 throw.
        Assert.Equal((new DateTime(2024, 5, 20), now), now.GetTimeRange(-1));
        Assert.Equal((new DateTime(2024, 5, 1), now), now.GetTimeRange(0));
        Assert.Equal((new DateTime(2024, 3, 1), new DateTime(2024, 4, 30, 23, 59, 59)), now.GetTimeRange(2));
        Assert.Equal("参数month值无效", Assert.Throws<Exception>(() => now.GetTimeRange(-2)).Message);

        // The default rounds midpoints away from zero; ToEven applies only when it is passed.
        Assert.Equal(3m, 2.5m.Round(0));
        Assert.Equal(2m, 2.5m.Round(0, MidpointRounding.ToEven));
        // Only zeros after the decimal point are trimmed, so 100 stays 100.
        Assert.Equal("12.5", 12.500m.TrimEndZero());
        Assert.Equal("3", 3.000m.TrimEndZero());
        Assert.Equal("100", 100m.TrimEndZero());
        // Formats two decimals and a percent sign; null gives "".
        Assert.Equal("12.50%", ((decimal?)12.50m).AppendPer());
        Assert.Equal("", ((decimal?)null).AppendPer());

        Assert.Equal("Y", true.ToYN());
        Assert.Equal("-", ((bool?)null).ToYN("-"));
        // The naming is zero-based bijective base 26: 0 is A, 25 is Z, 26 is AA, 701 is ZZ and 702
        // is AAA.
        Assert.Equal(new[] { "A", "Z", "AA", "AZ", "BA", "ZZ", "AAA" }, new[] { 0, 25, 26, 51, 52, 701, 702 }.Select(i => i.ToExcelColumnName()));
    }
}
