/*
 * Lenient conversions for values coming from data readers or loosely typed sources. Each ObjTo*
 * method treats null and DBNull as missing and otherwise parses the value's ToString() text. It
 * returns the caller's default instead of throwing when parsing fails. StrToDataTable splits
 * delimited text into rows and cells and builds a DataTable from them. Its columns come either
 * from a header row, with duplicate names made unique, or from generated Column0, Column1 and so
 * on.
 */
using System.Data;

namespace System
{
    /// <summary>
    /// 类型转换扩展类
    /// </summary>
    public static class TypeConvertExtension
    {
        #region 类型转换
        /// <summary>
        /// obj转换为uint
        /// </summary>
        /// <param name="this"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static uint ObjToUint(this object @this, uint defaultValue = 0)
        {
            // Parsing goes through text, so an ObjToUint call on -1 or 3.5 fails to parse and
            // returns defaultValue rather than wrapping or truncating.
            if (@this != null && @this != DBNull.Value && uint.TryParse(@this.ToString(), out var result)) { return result; }
            return defaultValue;
        }
        /// <summary>
        /// obj转换为int
        /// </summary>
        /// <param name="this"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int ObjToInt(this object @this, int defaultValue = 0)
        {
            // int.TryParse accepts surrounding whitespace, so " 12 " gives 12. A double such as
            // 3.7 gives the default rather than 3 or 4.
            if (@this != null && @this != DBNull.Value && int.TryParse(@this.ToString(), out var result)) { return result; }
            return defaultValue;
        }

        /// <summary>
        /// obj转换为int16
        /// </summary>
        /// <param name="this"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static Int16 ObjToInt16(this object @this, Int16 defaultValue = 0)
        {
            if (@this != null && @this != DBNull.Value && Int16.TryParse(@this.ToString(), out var result)) { return result; }
            return defaultValue;
        }

        /// <summary>
        /// obj转换为int64
        /// </summary>
        /// <param name="this"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static Int64 ObjToInt64(this object @this, Int64 defaultValue = 0)
        {
            if (@this != null && @this != DBNull.Value && Int64.TryParse(@this.ToString(), out var result)) { return result; }
            return defaultValue;
        }

        /// <summary>
        /// obj转换为double
        /// </summary>
        /// <param name="this"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static double ObjToDouble(this object @this, double defaultValue = 0)
        {
            // The text is parsed with the current culture, so whether "1,5" parses as one and a
            // half or fails depends on that culture. The same holds for ObjToDecimal and
            // ObjToDate.
            if (@this != null && @this != DBNull.Value && double.TryParse(@this.ToString(), out var result)) { return result; }
            return defaultValue;
        }

        /// <summary>
        /// obj转换为decimal
        /// </summary>
        /// <param name="this"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static decimal ObjToDecimal(this object @this, decimal defaultValue = 0)
        {
            if (@this != null && @this != DBNull.Value && decimal.TryParse(@this.ToString(), out var result)) { return result; }
            return defaultValue;
        }


        /// <summary>
        /// obj转换为string
        /// </summary>
        /// <param name="this"></param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static string ObjToString(this object @this, string defaultValue = "")
        {
            // There is no DBNull check here. DBNull.Value.ToString() is the empty string, so
            // DBNull yields "" rather than defaultValue. Non-null results are trimmed.
            if (@this != null) { return @this.ToString().Trim(); }
            return defaultValue;
        }

        /// <summary>
        /// obj转换为datetime
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static DateTime ObjToDate(this object @this)
        {
            // Returns DateTime.MinValue when the value is missing or cannot be parsed.
            return ObjToDate(@this, DateTime.MinValue);
        }

        /// <summary>
        /// obj转换为datetime
        /// </summary>
        /// <param name="this"></param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static DateTime ObjToDate(this object @this, DateTime defaultValue)
        {
            if (@this != null && @this != DBNull.Value && DateTime.TryParse(@this.ToString(), out var result)) { return result; }
            return defaultValue;
        }

        /// <summary>
        /// 转换为数值bool
        /// </summary>
        /// <param name="this"></param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static bool ObjToBool(this object @this, bool defaultValue = false)
        {
            // bool.TryParse accepts only "true" or "false", ignoring case and surrounding
            // whitespace, so "1", "0" or "yes" give defaultValue.
            if (@this != null && @this != DBNull.Value && bool.TryParse(@this.ToString(), out var result)) { return result; }
            return defaultValue;
        }

        #endregion

        #region StrToDataTable

        /// <summary>
        /// 字符串转换为DataTable
        /// </summary>
        /// <param name="strTable">字符串</param>
        /// <param name="rowSplitChars">行间隔符</param>
        /// <param name="columnSplitChars">列间隔符</param>
        /// <param name="isFirstRowColumn">是否把第一行作为DataColumn,否则以Column+索引的方式生成列名</param>
        /// <returns></returns>
        public static DataTable StrToDataTable(this string strTable, string[] rowSplitChars, string[] columnSplitChars, bool isFirstRowColumn = true)
        {
            // Invalid input returns null instead of an empty table, so callers must check for
            // null.
            if (string.IsNullOrWhiteSpace(strTable)
                || rowSplitChars == null || rowSplitChars.Length == 0
                || columnSplitChars == null || columnSplitChars.Length == 0)
            {
                return null;
            }

            DataTable dt = new DataTable();

            // Empty rows are removed, so blank lines between records disappear. Cells below are
            // split without removing empties, so column positions are kept.
            var rows = strTable.Split(rowSplitChars, StringSplitOptions.RemoveEmptyEntries);
            if (rows.Length == 0)
            {
                return null;
            }

            //数据起始行的索引
            var startRowIndex = 0;

            //从字符串中读取列集合
            var columns = rows[0].Split(columnSplitChars, StringSplitOptions.None);

            //是否第一行为列
            if (isFirstRowColumn)
            {
                // First pass over the header. existedTimes counts how many extra times each name
                // appears, so a name seen once stays at 0.
                var columnsDic = new Dictionary<string, (int existedTimes, int createIndex)>();
                for (int i = 0; i < columns.Length; i++)
                {
                    var tempColumnName = columns[i];
                    if (columnsDic.ContainsKey(tempColumnName))
                    {
                        var count = columnsDic[tempColumnName];
                        count.existedTimes++;
                        columnsDic[tempColumnName] = count;
                    }
                    else { columnsDic.Add(tempColumnName, (0, 0)); }
                }

                // Second pass. Every occurrence of a duplicated name gets a running suffix, while
                // unique names stay as they are. For the header "a,b,a", the columns become a1, b,
                // a2.
                for (int i = 0; i < columns.Length; i++)
                {
                    var tempColumnName = columns[i];
                    var tempColCount = columnsDic[tempColumnName];
                    if (tempColCount.existedTimes > 0)
                    {
                        tempColCount.createIndex++;
                        columnsDic[tempColumnName] = tempColCount;
                        tempColumnName += tempColCount.createIndex.ToString();
                    }
                    dt.Columns.Add(new DataColumn(tempColumnName));
                }
                startRowIndex = 1;    //跳过首行索引
            }
            else
            {
                // Without a header, columns are named Column0, Column1 and so on, and the first
                // row is read as data because startRowIndex stays 0.
                for (int i = 0; i < columns.Length; i++)
                {
                    string columnName = "Column" + i;
                    dt.Columns.Add(new DataColumn(columnName));
                }
            }

            for (int i = startRowIndex; i < rows.Length; i++)
            {
                var columnDatas = rows[i].Split(columnSplitChars, StringSplitOptions.None);
                // Cells missing from a short row stay null in this array. Cells that are present
                // are trimmed.
                var columnDatasNormalize = new string[dt.Columns.Count];
                var hasEffectiveData = false;       //是否包含有效（即非空）信息
                for (var j = 0; j < dt.Columns.Count; j++)
                {
                    if (columnDatas.Length > j)
                    {
                        columnDatasNormalize[j] = columnDatas[j].Trim();
                        if (!string.IsNullOrEmpty(columnDatasNormalize[j])) { hasEffectiveData = true; }
                    }
                }
                // A row whose cells are all empty or whitespace after trimming is dropped.
                if (hasEffectiveData) { dt.Rows.Add(columnDatasNormalize); }
            }
            // With a header row and no data rows, the result has columns but no rows.
            return dt;
        }
        #endregion
    }

}
