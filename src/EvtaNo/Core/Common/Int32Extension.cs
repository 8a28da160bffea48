/*
 * Maps a zero-based column index to spreadsheet letters, so 0 gives A and 25 gives Z.
 */
namespace EvtaNo.Core.Common
{
    public static class Int32Extension
    {
        public static string ToExcelColumnName(this int @this)
        {
            int dividend = @this / 26;
            int remainder = @this % 26;
            string columnName = ((char)(remainder + 'A')).ToString();

            if (dividend > 0)
            {
                // Subtracting 1 makes the letters bijective. For 27, the quotient is 1 and the
                // remainder is 1, giving A + B = AB.
                columnName = ToExcelColumnName(dividend - 1) + columnName;
            }
            return columnName;
        }
    }
}
