/*
 * Parses "value,text|value,text" strings into a list of value/text option pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvtaNo.Core.Common;

/// <summary>
/// 可选数据模型
/// </summary>
public class OptionalModel
{
    public string Value { get; set; }

    public string Text { get; set; }
}

public static class OptionalModelExtension
{
    /// <summary>
    /// value,text|value,text1把字符串解析成OptionalModel类型
    /// </summary>
    /// <param name="this"></param>
    /// <returns></returns>
    public static List<OptionalModel> ToOptionals(this string @this)
    {
        List<OptionalModel> result = new List<OptionalModel>();

        // Without any comma there can be no pair, so an empty list is returned; a null string
        // throws here.
        if (!@this.Contains(","))
            return result;

        foreach (var item in @this.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries))
        {
            var values = item.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            // Only exact two-part items are kept, and a repeated value keeps its first text:
            // "1,Yes|2,No|1,Again|3" yields 1/Yes and 2/No.
            if (values != null && values.Length == 2 && result.FirstOrDefault(a => a.Value == values[0]) == null)
                result.Add(new OptionalModel()
                {
                    Text = values[1],
                    Value = values[0]
                });
        }
        return result;
    }

}
