/*
 * Static regular-expression checks on input strings; each throws ArgumentNullException for null
 * input.
 */
using System.Text.RegularExpressions;

namespace EvtaNo.Core.Common
{
	public class RegexUtils
	{
		public static bool IsLoginName(string input)
		{
			return Regex.IsMatch(input, @"^[A-Za-z0-9]{4,10}$");
		}

		public static bool IsEmployeeLoginName(string input)
		{
			// Like IsLoginName but also accepts CJK ideographs in U+4E00 to U+9FA5.
			return Regex.IsMatch(input, @"^[\u4e00-\u9fa5A-Za-z0-9]{4,10}$");
		}

		public static bool IsIPAddress(string input)
		{
			// Four dot-separated octets of 0 to 255; leading zeros such as "010" are accepted.
			return Regex.IsMatch(input, @"^((2(5[0-5]|[0-4]\d))|[0-1]?\d{1,2})(\.((2(5[0-5]|[0-4]\d))|[0-1]?\d{1,2})){3}$");
		}

		public static bool IsPhone(string input)
		{
			return Regex.IsMatch(input, @"^[1]([3-9])[0-9]{9}$");
		}

		public static bool IsBoxNo(string input)
		{
			return Regex.IsMatch(input, @"^[A-Z0-9-]{6,30}$");
		}

		public static bool ContainCN(string input)
		{
			return Regex.IsMatch(input, @"[\u4e00-\u9fa5]");
		}

		public static bool IsLetter(string input)
		{
			// Not anchored at the end, so only the first character must be a letter.
			return Regex.IsMatch(input, @"^[A-Za-z]");
		}

		public static bool IsDomain(string input)
		{
			return Regex.IsMatch(input, @"^[a-zA-Z0-9][-a-zA-Z0-9]{0,62}(\.[a-zA-Z0-9][-a-zA-Z0-9]{0,62})+$");
		}

		public static bool IsCustomerCode(string input)
		{
			return Regex.IsMatch(input, @"^[A-Za-z0-9]{4,12}$");
		}

		public static bool IsMatchPwdFormat(string input)
		{
			// The lookaheads reject any string drawn from only one or two of the upper, lower,
			// digit and symbol classes: "Abcdef12" passes, "abcdef12" fails.
			string pwd = @"^(?![a-zA-Z]+$)(?![A-Z0-9]+$)(?![A-Z\W_]+$)(?![a-z0-9]+$)(?![a-z\W_]+$)(?![0-9\W_]+$)[a-zA-Z0-9\W_]{8,16}$";
			if (Regex.IsMatch(input, pwd))
			{
				return true;
			}
			return false;
		}


	}
}
