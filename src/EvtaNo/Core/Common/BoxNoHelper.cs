/*
 * Expands a box number string typed by a user into full box numbers. A short numeric range such as
 * "3-5" with prefix "P" becomes PU000003, PU000004 and PU000005 through CombineBoxNo. A
 * seven-character entry that ends in six digits gets the prefix put in front. Anything else comes
 * back as a one-item list holding the original text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace EvtaNo.Core.Common
{
    /// <summary>
    /// 箱号帮助类
    /// </summary>
    public static class BoxNoHelper
    {
        /// <summary>
        /// 将箱号字符串按格式拆分成箱号集合
        /// 如："001" 将转换成001
        /// "001-005" 将转换成001,002,003,004,005
        /// </summary>
        /// <param name="boxNoStr"></param>
        /// <param name="prefix"></param>
        /// <returns></returns>
        public static List<string> SplitBoxNo(string boxNoStr, string prefix)
        {
            if (string.IsNullOrWhiteSpace(boxNoStr))
            {
                return new List<string>();
            }
            // 先替换箱号的"－"成短横杆
            var sInputBoxNo = boxNoStr.Replace('－', '-');

            // 判断箱号范围
            int iOrder = sInputBoxNo.IndexOf('-');
            // A dash in position 0 does not count as a range, so "-5" falls through and is
            // returned unchanged.
            if (iOrder >= 1)
            {
                var arrBoxno = sInputBoxNo.Split(new string[] { "-" }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
                if (arrBoxno.Count == 2)
                {
                    // Both ends must be shorter than five characters, which caps a range at 9999;
                    // longer entries are returned as typed.
                    if (arrBoxno[0].Length < 5 && arrBoxno[1].Length < 5)
                    {
                        if (int.TryParse(arrBoxno[0], out var startNum) && int.TryParse(arrBoxno[1], out var endNum))
                        {
                            // A reversed range, an equal pair or a start below 1 is not expanded,
                            // so "5-3" or "4-4" returns the original string.
                            if (startNum >= endNum || startNum < 1)
                            {
                                return new List<string> { boxNoStr };
                            }
                            var listResult = new List<string>(endNum - startNum + 1);
                            for (int i = startNum; i <= endNum; i++)
                            {
                                listResult.Add(CombineBoxNo(prefix, i));
                            }
                            return listResult;
                        }
                    }
                }
            }
            else
            {
                if (sInputBoxNo.Length == 7)
                {
                    // The regex takes the trailing run of digits. A seven-character entry whose
                    // trailing run is exactly six digits, such as "U000123", counts as a complete
                    // number.
                    var number = Regex.Match(sInputBoxNo, @"\d+$")?.Value;
                    if (number != null && number.Length == 6)
                    {
                        return new List<string> { prefix + sInputBoxNo };
                    }
                }
            }

            return new List<string> { boxNoStr };
        }

        /// <summary>
        /// 按系统规定的格式将编号和前辍拼接成箱号
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string CombineBoxNo(string prefix, int number)
        {
            return prefix + "U" + number.ToString().PadLeft(6, '0');
        }
    }
}
