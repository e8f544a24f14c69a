/*
 * Provides extension helpers for string comparison, percentages, readable durations and metric
 * weights. The string checks go through string.Compare, so two nulls count as the same and a null
 * never matches an empty string.
 */
using System;
using System.Linq;
using System.Text;

namespace NeoApiHelper.Tools
{
	internal static class ExtensionMethods
	{
		#region string comparing with optional case insensitivity

		/// <summary>
		/// Compares two strings for equality, optionally ignoring case.
		/// </summary>
		public static bool IsSame(this string text, string matchText, bool ignoreCase = false)
		{
			return string.Compare(text, matchText, ignoreCase) == 0;
		}

		public static bool IsDifferent(this string text, string matchText, bool ignoreCase = false)
		{
			// Built on IsSame, so the null and case rules are identical, just negated.
			return !text.IsSame(matchText, ignoreCase);
		}

		/// <summary>
		/// same thing with one less function parameter
		/// </summary>
		public static bool IsSameNoCase(this string text, string matchText)
		{
			return string.Compare(text, matchText, true) == 0;
		}

		public static bool IsDifferentNoCase(this string text, string matchText)
		{
			return !text.IsSameNoCase(matchText);
		}
		#endregion

		#region integer percentage for statistics display

		public static double PercentOf(this int number, double amount)
		{
			var result = 0.0;
			// A zero amount returns 0 rather than dividing by zero; otherwise 3 of 12 gives 3 / 12
			// * 100 = 25.0.
			if (amount != 0) {
				result = number;
				result /= amount;
				result *= 100;
			}
			return result;
		}
		#endregion

		#region TimeSpan stuffs
		/// <summary>
		/// How long ago is this thing?
		/// </summary>
		public static string AsText(this TimeSpan age, int decimalPlaces = 2, bool shortDay = false, string zeroText = null)
		{
			var result = new StringBuilder();

			// The zero case skips all tiers and prints zeroText, or "0" when none is given.
			if (age != TimeSpan.Zero) {
				var format = string.Format("N{0}", decimalPlaces);
				bool isNeg = age < TimeSpan.Zero;
				// The tier is chosen from the absolute value. The ms and s tiers format the signed
				// age, so the minus comes from the number itself; the larger tiers add "-" by
				// hand. For example, -4120 ms prints "-4.12s" with the default two places.
				var ts = TimeSpan.FromMilliseconds(Math.Abs(age.TotalMilliseconds));
				if (ts.TotalSeconds < 1) {
					// write "15ms"
					result.AppendFormat("{0}ms", age.TotalMilliseconds.ToString("N0"));
				}
				else if (ts.TotalMinutes < 1) {
					// write "4.12s"
					result.AppendFormat("{0}s", age.TotalSeconds.ToString(format));
				}
				else if (ts.TotalHours < 1) {
					// write "22m 12s"
					if (isNeg) result.Append("-");
					// Zero seconds are dropped, so 120 seconds prints "2m" and 135 prints "2m
					// 15s".
					result.AppendFormat("{0}m", ts.Minutes);
					if (ts.Seconds > 0) result.AppendFormat(" {0}s", ts.Seconds);
				}
				else if (ts.TotalDays < 1) {
					if (isNeg) result.Append("-");
					result.AppendFormat("{0}h", ts.Hours);
					// Minutes are shown whenever seconds follow, keeping the units contiguous:
					// 3605 seconds prints "1h 0m 5s", while 5400 prints "1h 30m".
					if (ts.Minutes > 0 || ts.Seconds > 0) result.AppendFormat(" {0}m", ts.Minutes);
					if (ts.Seconds > 0) result.AppendFormat(" {0}s", ts.Seconds);
				}
				else {
					// write "4d 21h 30m 42s"
					if (isNeg) result.Append("-");
					// Days use " day" or " days" unless shortDay asks for "d"; 2 days 3 hours
					// prints "2 days 3h" and, with shortDay, "2d 3h".
					result.AppendFormat("{0}{1}", ts.Days, shortDay ? "d" : DayText(ts.Days));
					if (ts.Hours > 0 || ts.Minutes > 0 || ts.Seconds > 0) result.AppendFormat(" {0}h", ts.Hours);
					if (ts.Minutes > 0 || ts.Seconds > 0) result.AppendFormat(" {0}m", ts.Minutes);
					if (ts.Seconds > 0) result.AppendFormat(" {0}s", ts.Seconds);
				}
			}
			else {
				// An explicit empty zeroText is honoured, so only null falls back to "0".
				result.Append(zeroText == null ? "0" : zeroText);
			}
			return result.ToString();
		}
		static string DayText(int count)
		{
			return count == 1 ? " day" : " days";
		}
		#endregion

		#region weights
		public static string GetWeightAsMetricText(this double weight, string spacer = "")
		{
			if (spacer == null) throw new ArgumentNullException("spacer");
			// Values of 1000 or more print as kilograms with one or two decimals, e.g. 1234.5
			// gives "1.23kg". Smaller values print as whole grams, e.g. 999 gives "999g". The
			// spacer goes between number and unit.
			if (weight >= 1000.0) return string.Format("{0:0.0#}{1}kg", weight / 1000, spacer);
			else return string.Format("{0:N0}{1}g", weight, spacer);
		}
		#endregion
	}
}
