using Microsoft.International.Converters.TraditionalChineseToSimplifiedConverter;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

namespace System;

/// <summary>
/// 字符串扩展
/// </summary>
public static class StringExtension
{
    #region 截取长度
    /// <summary>
    /// 截取长度
    /// </summary>
    /// <param name="this"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public static string EnsureLength(this string @this, int length)
    {
        // Null or empty input is returned as it is, so null stays null.
        if (string.IsNullOrEmpty(@this))
        {
            return @this;
        }

        if (@this.Length <= length)
        {
            return @this;
        }

        return @this.Substring(0, length);
    }
    #endregion

    #region 添加固定结尾

    /// <summary>
    ///添加固定结尾
    /// </summary>
    /// <param name="this"></param>
    /// <param name="end"></param>
    /// <returns></returns>
    public static string EnsureEnd(this string @this, string end)
    {
        if (string.IsNullOrEmpty(end))
        {
            return @this;
        }

        if (string.IsNullOrEmpty(@this))
        {
            return end;
        }

        // The ending match ignores case, so "a.TXT".EnsureEnd(".txt") stays "a.TXT".
        if (@this.EndsWith(end, StringComparison.OrdinalIgnoreCase))
        {
            return @this;
        }

        return @this + end;
    }
    #endregion

    #region 配合方法删除开头的值
    /// <summary>
    /// 配合方法删除开头的值
    /// </summary>
    /// <param name="this"></param>
    /// <param name="starts">不可为空，超过1项为递归删除开头</param>
    /// <returns></returns>
    public static string TrimStart(this string @this, params string[] starts)
    {
        if (string.IsNullOrEmpty(@this) || starts == null || starts.Length < 1)
        {
            return @this;
        }

        for (var i = 0; i < starts.Length; i++)
        {
            if (!string.IsNullOrEmpty(starts[i]) && @this.StartsWith(starts[i], StringComparison.OrdinalIgnoreCase))
            {
                // After a match, restart the scan from the first prefix (i = -1 becomes 0), so
                // "abab".TrimStart("ab") gives "", not "ab".
                @this = @this[starts[i].Length..];
                if (string.IsNullOrEmpty(@this))
                {
                    break;
                }

                i = -1;
            }
        }
        return @this;
    }
    #endregion

    #region 配合方法删除结尾值

    /// <summary>
    /// 配合方法删除结尾值
    /// </summary>
    /// <param name="str"></param>
    /// <param name="ends">不可为空，超过1项为递归删除结尾值</param>
    /// <returns></returns>
    public static string TrimEnd(this string str, params string[] ends)
    {
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }

        if (ends == null || ends.Length < 1 || string.IsNullOrEmpty(ends[0]))
        {
            return str;
        }

        for (var i = 0; i < ends.Length; i++)
        {
            if (!string.IsNullOrEmpty(ends[i]) && str.EndsWith(ends[i], StringComparison.OrdinalIgnoreCase))
            {
                // Like TrimStart, a match restarts from the first ending; "1.500".TrimEnd("0")
                // gives "1.5".
                str = str[..^ends[i].Length];

                if (string.IsNullOrEmpty(str))
                {
                    break;
                }

                i = -1;
            }
        }

        return str;
    }
    #endregion

    #region 删除字符串中指定的字符
    /// <summary>
    /// 删除字符串中指定的字符
    /// </summary>
    /// <param name="this"></param>
    /// <param name="chars">单个字符</param>
    /// <returns></returns>
    public static string RemoveCharacters(this string @this, IEnumerable<char> chars)
    {
        if (string.IsNullOrEmpty(@this))
        {
            return string.Empty;
        }

        // chars is enumerated once per input character; passing a set keeps long inputs fast.
        return new string(@this.Where(c => !chars.Contains(c)).ToArray());
    }

    /// <summary>
    /// 去除特殊字符
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string RemoveSpecial(this string @this)
    {
        // Only the tab character is removed.
        var specialChar = new[] { '\u0009' };
        return RemoveCharacters(@this, specialChar);
    }
    /// <summary>
    /// 将首字母变小写
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string FirstCharToLowerCase(this string @this)
    {
        // Strings of 3 or more characters have only their first character lowercased when it is
        // uppercase; strings of exactly 2 are lowercased whole.
        if (IsNotNullAndWhiteSpace(@this) && @this.Length > 2 && char.IsUpper(@this[0]))
        {
            return char.ToLower(@this[0]) + @this[1..];
        }
        else
        {
            // Null and a 1-character string are returned unchanged.
            if (@this?.Length == 2)
            {
                return @this.ToLower();
            }
            return @this;
        }
    }
    #endregion

    /// <summary>
    /// 删除Html标签符号
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string RemoveHtmlTag(this string @this)
    {
        if (string.IsNullOrWhiteSpace(@this))
        {
            return @this;
        }

        //<[^>]+>为去除标签符号
        return Regex.Replace(Regex.Replace(@this, "<[^>]+>", " "), "&[^;]+;", " ");
    }

    #region  UrlEncode Url编码
    /// <summary>
    /// UrlEncode Url编码
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string UrlEncode(this string @this)
    {
        return Uri.EscapeDataString(@this);
    }

    /// <summary>
    /// UrlDecode Url解码
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string UrlDecode(this string @this)
    {
        return Uri.UnescapeDataString(@this);
    }
    #endregion

    #region 字符串格式化
    /// <summary>
    /// 字符串格式化
    /// </summary>
    /// <param name="this"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    public static string FormatStr(this string @this, params object[] args)
    {
        if (string.IsNullOrWhiteSpace(@this))
        {
            return @this;
        }

        for (var i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case DateTime dateTime:
                    {
                        // Only DateTime arguments whose placeholder appears without a format, as
                        // "{0}", are rewritten; "{0:yyyy}" keeps the DateTime and its own format.
                        // The caller's args array is changed in place.
                        if (@this.Contains("{" + i + "}"))
                        {
                            args[i] = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }
                    break;
            }
        }

        return string.Format(@this, args);
    }
    #endregion

    #region Base64对象转换

    /// <summary>
    /// Base64对象转换
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static Bitmap Base64StringToImage(this string @this)
    {
        try
        {
            // The stream stays open under the Bitmap that was built from it, as GDI+ needs.
            var ms = new System.IO.MemoryStream(Convert.FromBase64String(@this));
            var bmp = new Bitmap(ms);
            return bmp;
        }
        catch (Exception)
        {
            // Any error, bad Base64 or unreadable image data alike, gives null.
            return null;
        }
    }
    #endregion

    #region 繁体转简体
    /// <summary>
    /// 繁体转简体
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string ToSimplified(this string @this)
    {
        return ChineseConverter.Convert(@this, ChineseConversionDirection.TraditionalToSimplified);
    }
    #endregion

    #region 简体转繁体
    /// <summary>
    /// 简体转繁体
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string ToTraditional(this string @this)
    {
        return ChineseConverter.Convert(@this, ChineseConversionDirection.SimplifiedToTraditional);
    }
    #endregion

    /// <summary>
    /// 获取缓存标识
    /// </summary>
    /// <param name="this"></param>
    /// <param name="cacheParams"></param>
    /// <returns></returns>
    public static string ToCacheKey(this string @this, params object[] cacheParams)
    {
        // Parameters are joined with "_" after ":", so "User".ToCacheKey(5, "a") gives "user:5_a";
        // only the prefix is lowercased, not the parameters.
        if (cacheParams != null && cacheParams.Count() > 0)
        {
            return @this.ToLower() + ":" + string.Join("_", cacheParams);
        }
        return @this.ToLower();
    }

    #region 判断字符串是否符合定义的惨痛规则
    /// <summary>
    /// 判断字符串是否符合定义的惨痛规则
    /// </summary>
    /// <param name="str"></param>
    /// <param name="pattern">正则</param>
    /// <returns></returns>
    public static bool RegexIsMatch(this string str, string pattern)
    {
        var regex = new Regex(pattern);
        return regex.IsMatch(str);
    }
    #endregion

    /// <summary>
    /// 网络图片url获取图片
    /// </summary>
    /// <param name="imgUrl"></param>
    /// <returns></returns>
    public static Bitmap UrlToBitmap(this string imgUrl)
    {
        if(string.IsNullOrWhiteSpace(imgUrl))
        {
            return null;
        }
        // The pattern is not anchored, so any string that merely contains an http(s) URL passes.
        const string regularExpression = @"http(s)?://([\w-]+\.)+[\w-]+(/[\w-./?%&=]*)?";
        var rex = new Regex(regularExpression);
        if (!rex.IsMatch(imgUrl))
        {
            return null;
        }

        //如果匹配到正常的Url连接格式，
        //创建WebClient对象webClient，利用OpenRead方法读取
        //链接的数据流，并返回图像
        using var webclient = new System.Net.WebClient();
        try
        {
            // Download and decode failures of any kind end in the null return below.
            using var stream = webclient.OpenRead(imgUrl);
            var ms = new System.IO.MemoryStream();
            stream.CopyTo(ms);
            return new Bitmap(ms);
        }
        catch (Exception)
        {
            //如果不成功返回null
        }

        return null;
    }

    #region 将多种分隔符转换为一种
    /// <summary>
    /// 将多种分隔符转换为一种
    /// </summary>
    /// <param name="inputString"></param>
    /// <param name="splitString"></param>
    /// <returns></returns>
    public static string ConvertSplitChar(this string inputString, string splitString)//制表符|空格|回车符|换行符|中文逗号|英文逗号|中文分号|英文分号|顿号
    {
        // One run of any mix of separators becomes one splitString, so "a, b；；c" with "|" gives
        // "a|b|c".
        var regex = new Regex("[\\s，,、；;]+", RegexOptions.IgnorePatternWhitespace);
        inputString = regex.Replace(inputString, splitString);
        return inputString;

    }
    #endregion

    #region  字符串反转
    /// <summary>
    /// 字符串反转
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string Reverse(this string @this)
    {
        // Reverses UTF-16 code units, so a surrogate pair such as an emoji is split and comes out
        // invalid.
        char[] charArray = @this.ToCharArray();
        Array.Reverse(charArray);
        var stringBuilder = new StringBuilder();
        foreach (var item in charArray)
        {
            stringBuilder.Append(item);
        }
        return stringBuilder.ToString();
    }
    #endregion

    #region 姓名或电话脱敏
    /// <summary>
    /// 脱敏规则：长度小于3不处理；
    /// 长度为3时保留首尾，中间用*代替；
    /// 其余保留前后约三分之一，中间用*代替
    /// </summary>
    /// <param name="this"></param>
    /// <param name="isPhone">是否电话脱敏</param>
    /// <returns></returns>
    public static string ToAnonymous(this string @this, bool isPhone = false)
    {
        if (string.IsNullOrWhiteSpace(@this) || @this.Length < 3)
        {
            return @this;
        }

        if (@this.Length == 3)
        {
            return $"{@this.First()}*{@this.Last()}";
        }

        try
        {
            var count = @this.Length;
            // For a length of 11 with isPhone: start = 3, end = 4, 4 stars, so "13812345678" gives
            // "138****5678"; for names the start part takes the larger third.
            var startCount = (int)Math.Ceiling(count / 3.0);
            var endCount = (int)Math.Floor(count / 3.0);
            if (isPhone)
            {
                startCount = (int)Math.Floor(count / 3.0);
                endCount = (int)Math.Ceiling(count / 3.0);
            }
            var starSymbolCount = count - startCount - endCount;
            var startString = @this.Substring(0, startCount);
            var endString = @this.Substring(count - endCount, endCount);
            // PadLeft pads "*" to starSymbolCount characters; since count is at least 4 here, that
            // count is always 1 or more.
            var starSymbol = "*".PadLeft(starSymbolCount, '*');
            return startString + starSymbol + endString;
        }
        catch
        {
            return @this;
        }
    }
    #endregion

    #region 设置前名称后日志
    /// <summary>
    /// 设置前名称后日志
    /// </summary>
    /// <param name="this"></param>
    /// <param name="logValue"></param>
    /// <param name="isNewLine"></param>
    /// <returns></returns>
    public static string ToLog(this string @this, string logValue, bool isNewLine = false)
    {
        if (string.IsNullOrWhiteSpace(logValue))
        {
            // Returns empty when there is no value, so an unchanged or blank field adds nothing to
            // a change log.
            return string.Empty;
        }

        // The label and value are joined with a full-width colon; isNewLine adds an HTML line
        // break in front.
        return $"{(isNewLine ? "<br/>" : "")}{@this}：{logValue}";
    }

    /// <summary>
    /// 设置前名称后日志,添加带冒号
    /// </summary>
    /// <param name="this"></param>
    /// <param name="logValue"></param>
    /// <returns></returns>
    public static string ToLogAppend(this string @this, string logValue)
    {
        if (string.IsNullOrWhiteSpace(logValue))
        {
            return @this;
        }

        return $"{@this}：{logValue}";
    }

    /// <summary>
    /// 设置前名称后日志,日志为null和空时生成(空)
    /// </summary>
    /// <param name="this"></param>
    /// <param name="logValue"></param>
    /// <returns></returns>
    public static string ToLogAppendAndNull(this string @this, string logValue, bool isNewLine = false)
    {
        return $"{(isNewLine ? "<br/>" : "")}{@this}：{(string.IsNullOrWhiteSpace(logValue) ? "(空)" : logValue)}";
    }


    /// <summary>
    /// 设置前名称后日志
    /// </summary>
    /// <param name="this"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    /// <param name="isNewLine"></param>
    /// <returns></returns>
    public static string ToLog(this string @this, string oldValue, string newValue, bool isNewLine = false)
    {
        // Ordinal comparison, case sensitive; null and empty count as different, yet both print as
        // "(空)".
        if (string.Equals(oldValue, newValue))
        {
            return string.Empty;
        }

        var oldValueStr = string.IsNullOrWhiteSpace(oldValue) ? "(空)" : $"【{oldValue}】";
        var newValueStr = string.IsNullOrWhiteSpace(newValue) ? "(空)" : $"【{newValue}】";

        return $"{(isNewLine ? "<br/>" : "")}{@this}{oldValueStr}改为{newValueStr}";
    }
    /// <summary>
    /// 设置前名称后日志
    /// </summary>
    /// <param name="this"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    /// <returns></returns>
    public static string ToLog(this string @this, long oldValue, long newValue, bool isNewLine = false)
    {
        if (oldValue == newValue)
        {
            return string.Empty;
        }
        return $"{(isNewLine ? "<br/>" : "")}{@this}【{oldValue}】改为【{newValue}】";
    }

    /// <summary>
    /// 设置前名称后日志
    /// </summary>
    /// <param name="this"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    /// <returns></returns>
    public static string ToLog(this string @this, int oldValue, int newValue, bool isNewLine = false)
    {
        if (oldValue == newValue)
        {
            return string.Empty;
        }
        return $"{(isNewLine ? "<br/>" : "")}{@this}【{oldValue}】改为【{newValue}】";
    }

    /// <summary>
    /// 设置前名称后日志
    /// </summary>
    /// <param name="this"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    /// <returns></returns>
    public static string ToLog(this string @this, decimal oldValue, decimal newValue, bool isNewLine = false)
    {
        if (oldValue == newValue)
        {
            return string.Empty;
        }
        return $"{(isNewLine ? "<br/>" : "")}{@this}【{oldValue}】改为【{newValue}】";
    }

    /// <summary>
    /// 设置前名称后日志
    /// </summary>
    /// <param name="this"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    /// <returns></returns>
    public static string ToLog(this string @this, DateTime oldValue, DateTime newValue, bool isNewLine = false)
    {
        if (oldValue == newValue)
        {
            return string.Empty;
        }

        // DateTime values are printed with the current culture's default format, not the
        // yyyy-MM-dd HH:mm:ss of ToStr.
        return $"{(isNewLine ? "<br/>" : "")}{@this}【{oldValue}】改为【{newValue}】";
    }

    /// <summary>
    /// 设置前名称后日志
    /// </summary>
    /// <param name="this"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    /// <returns></returns>
    public static string ToLog(this string @this, long? oldValue, long? newValue, bool isNewLine = false)
    {
        // Null is taken as 0, so null to 0 gives no log line, while null to 5 prints 【0】改为【5】.
        return ToLog(@this, oldValue ?? 0, newValue ?? 0, isNewLine);
    }

    /// <summary>
    /// 设置前名称后日志
    /// </summary>
    /// <param name="this"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    /// <returns></returns>
    public static string ToLog(this string @this, int? oldValue, int? newValue, bool isNewLine = false)
    {
        return ToLog(@this, oldValue ?? 0, newValue ?? 0, isNewLine);
    }

    /// <summary>
    /// 设置前名称后日志
    /// </summary>
    /// <param name="this"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    /// <returns></returns>
    public static string ToLog(this string @this, decimal? oldValue, decimal? newValue, bool isNewLine = false)
    {
        return ToLog(@this, oldValue ?? 0M, newValue ?? 0M, isNewLine);
    }

    /// <summary>
    /// 设置前名称后日志
    /// </summary>
    /// <param name="this"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    /// <returns></returns>
    public static string ToLog(this string @this, DateTime? oldValue, DateTime? newValue, bool isNewLine = false)
    {
        // Null becomes an empty string and prints as "(空)"; non-null values use the current
        // culture's default format.
        return ToLog(@this, oldValue == null ? string.Empty : oldValue.Value.ToString(), newValue == null ? string.Empty : newValue.Value.ToString(), isNewLine);
    }
    #endregion

    #region 简单的字符串加密
    /// <summary>
    /// 简单的字符串加密
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string Obfuscated(this string @this)
    {
        if (string.IsNullOrWhiteSpace(@this))
        {
            return "";
        }

        var sb = new StringBuilder();
        var length = @this.Length;

        // Pairs of characters are summed and turned into hex with the digits reversed; a last odd
        // character is turned into hex on its own.
        for (var i = 0; i < length; i += 2)
        {
            int c = @this[i];
            if (i + 1 < length)
            {
                c += @this[i + 1];
            }
            sb.Append(Reverse(c.ToString("X2")));
        }
        return sb.ToString();
    }
    #endregion

    #region 判断URL
    /// <summary>
    /// 判断URL
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static bool IsUrl(this string @this)
    {
        if (!string.IsNullOrWhiteSpace(@this))
        {
            if (@this.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || @this.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region 转二进制序列
    /// <summary>
    /// 转二进制序列（编码格式：UTF8）
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static byte[] ToByte(this string @this)
    {
        return @this.ToByte(Encoding.UTF8);
    }


    /// <summary>
    /// 转二进制序列
    /// </summary>
    /// <param name="this"></param>
    /// <param name="encoding"></param>
    /// <returns></returns>
    public static byte[] ToByte(this string @this, Encoding encoding)
    {
        return encoding.GetBytes(@this);
    }
    #endregion

    #region 匹配关键词使用KMP算法
    /// <summary>
    /// 匹配关键词使用KMP算法
    /// </summary>
    /// <param name="this"></param>
    /// <param name="keywords"></param>
    /// <returns></returns>
    public static bool SearchKeywords(this string @this, string[] keywords)
    {
        if (string.IsNullOrWhiteSpace(@this))
        {
            return false;
        }

        if (keywords == null)
        {
            return false;
        }
        else
        {
            // Empty keywords are skipped.
            keywords = keywords.Where(k => !string.IsNullOrEmpty(k)).ToArray();
            if (keywords.Length == 0)
            {
                return false;
            }
        }

        var keywordsLen = keywords.Length;
        var kmpNextArrs = new int[keywordsLen][];

        for (var i = 0; i < keywordsLen; i++)
        {
            kmpNextArrs[i] = GetKmpNext(keywords[i]);
        }

        var result = new int[kmpNextArrs.Length];

        for (var i = 0; i < @this.Length; i++)
        {
            for (var j = 0; j < keywordsLen; j++)
            {
                // One match state is kept per keyword over a single pass of the text; true is
                // returned at the first keyword found.
                // On a mismatch, fall back along next until the character read matches or no
                // prefix is left, so "aab" is found in "aaab".
                while (result[j] > 0 && @this[i] != keywords[j][result[j]])
                {
                    result[j] = kmpNextArrs[j][result[j]];
                }
                if (@this[i] == keywords[j][result[j]])
                {
                    result[j]++;
                }

                if (result[j] >= keywords[j].Length)
                {
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// 获取next数组
    /// </summary>
    /// <param name="pattern"></param>
    /// <returns></returns>
    private static int[] GetKmpNext(string pattern)
    {
        var next = new int[pattern.Length];
        // next[j] holds the length of the longest proper prefix of pattern[0..j) that is also its
        // suffix; -1 at 0 tells the caller to move past this character.
        next[0] = -1;
        if (pattern.Length < 2)
        {
            return next;
        }
        next[1] = 0;
        var j = 2;
        var k = 0;

        while (j < pattern.Length)
        {
            if (pattern[j - 1] == pattern[k])
            {
                next[j++] = ++k;
            }
            else
            {
                // Falls back to a shorter border until one matches or -1 is reached, which ++k
                // turns into 0.
                k = next[k];
                if (k == -1)
                {
                    next[j++] = ++k;
                }
            }
        }

        return next;
    }
    #endregion

    #region 提运单号分割
    /// <summary>
    /// 分割提运单号
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static List<string> SplitHawbCode(this string @this)
    {
        if (string.IsNullOrWhiteSpace(@this))
        {
            return new List<string>();
        }

        // Splits on both ASCII and full-width commas and drops empty or blank-only entries, so
        // "A1, ,A2，A3" gives three codes.
        var result = @this.Split(new[] { ",", "，" }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
        return result;
    }
    #endregion

    #region 简化函数IsNullOrEmpty
    /// <summary>
    /// 字符串是否为Null或WhiteSpace
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static bool IsNullOrWhiteSpace(this string @this)
    {
        return string.IsNullOrWhiteSpace(@this);
    }

    /// <summary>
    /// 字符串不是Null或WhiteSpace
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static bool IsNotNullAndWhiteSpace(this string @this)
    {
        return !string.IsNullOrWhiteSpace(@this);
    }
    #endregion

    #region 获取url的某个参数
    ///<summary>
    ///获取url的某个参数
    ///</summary>
    ///<param name="this"></param>
    ///<param name="paramName"></param>
    ///<returns></returns>
    public static string GetUrlParamsValue(this string @this, string paramName)
    {
        if (IsNullOrWhiteSpace(@this))
        {
            return string.Empty;
        }
        // The value is returned still URL-encoded.
        var regex = new Regex(@"(?:^|\?|&)" + Regex.Escape(paramName) + @"=(?<VAL>.+?)(?:&|$)", RegexOptions.IgnoreCase);
        // A missing parameter gives an empty string, since an unmatched group converts to "".
        return regex.Match(@this).Groups["VAL"].ToString();
    }
    #endregion

    #region 路径转换为操作系统的路径
    /// <summary>
    /// 路径转换为操作系统的路径
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string ToFilePath(this string @this)
    {
        // A leading separator marks an absolute path, and its root is kept.
        var path = string.Join(Path.DirectorySeparatorChar, SplitWithDirectorySeparatorChar(@this));
        return @this.IndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }) == 0 ? Path.DirectorySeparatorChar + path : path;
    }

    /// <summary>
    /// 获取目录分割的列表
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string[] SplitWithDirectorySeparatorChar(this string @this)
    {
        // Empty segments are dropped, so leading, trailing and doubled separators vanish.
        return @this.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// 连接路径（结果已去除重复的分割符）
    /// </summary>
    /// <param name="this"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string CombinePath(this string @this, string path)
    {
        // Only separators native to the platform are trimmed from the end of the base; path is
        // split and rebuilt, so its own leading separator does not make Combine drop the base.
        return $"{@this.TrimEnd(Path.DirectorySeparatorChar)}{Path.DirectorySeparatorChar}{ToFilePath(path).TrimStart(Path.DirectorySeparatorChar)}";
    }
    #endregion

    /// <summary>
    /// 转在ck中唯一码
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static string ToCName(this string @this)
    {
        //因为域名不区分大小写
        var input = @this.Replace(".", "#").ToLower();
        //.替换为-
        var data = @this.Replace(".", "-") + "-" + EvtaNo.Core.Common.Security.MD5Helper.MD5String(input).Substring(0, 10);
        // Dots become "-" and a 10-character MD5 prefix of the "#"-joined lowercased input is
        // appended, so values differing only in letter case give the same result.
        return data.ToLower();
    }
}
