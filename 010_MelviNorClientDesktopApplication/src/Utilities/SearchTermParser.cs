/*
 * Splits a search string into free-text words and at most one date range, and formats a date range
 * back into a display string. Parse walks the tokens once. Quoted tokens are kept with their
 * quotes removed, the first token DateTimeParser accepts becomes the range, and the rest are
 * rejoined with single spaces.
 */
using System;
using System.Text;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.Utilities
{
	public static class SearchTermParser
	{
		private const string ESCAPECHAR = "\"";

		/// <summary>
		/// Input is split on both the half-width and the full-width space.
		/// </summary>
		private static readonly char[] separator = new[] { ' ', '　' }; // 半角→全角

		private static readonly char[] formatSeparator = new[] { ';' };

		public static void Parse(string term, DateTime now, DayOfWeek firstDayOfWeek, out string newTerm, out DateTime? startTime, out DateTime? endTime, out string termOfTime, DateTimeParserType type = DateTimeParserType.NEAREST, DateTime? allowedStartDateTime = null, DateTime? allowedEndDateTime = null)
		{
			var sb = new StringBuilder();
			var terms = term.Split(separator);
			startTime = DateTime.MinValue;
			endTime = DateTime.MaxValue;
			termOfTime = null;
			var convertStartTime = DateTime.MinValue;
			var convertEndTime = DateTime.MaxValue;

			var isEqualed = false;
			foreach (var token in terms)
			{
				if (token.StartsWith(ESCAPECHAR) && token.EndsWith(ESCAPECHAR))
				{
					if (sb.Length > 0)
						sb.Append(" ");
					// A lone " token passes both quote checks with length 1. This guard skips it,
					// leaving only the separator space that was already appended.
					if (token.Length - 2 >= 0)
					{
						sb.Append(token.Substring(1, token.Length - 2));
					}
				}
				else
				{
					DateTime convertToken_Start;
					DateTime convertToken_End;
					// isEqualed stops date parsing after the first match, so any later date-like
					// tokens fall through to the text branch.
					if (!isEqualed && DateTimeParser.TryParseDate(token, now, firstDayOfWeek, out convertToken_Start, out convertToken_End, type, allowedStartDateTime, allowedEndDateTime))
					{
						isEqualed = true;
						convertStartTime = convertToken_Start;
						convertEndTime = convertToken_End;
						termOfTime = token;
					}
					else
					{
						if (sb.Length > 0)
							sb.Append(" ");
						sb.Append(token);
					}
				}
			}
			if (isEqualed)
			{
				startTime = convertStartTime;
				endTime = convertEndTime;
			}
			else
			{
				// With no date token, both outputs are null rather than the MinValue and MaxValue
				// placeholders.
				startTime = endTime = null;
			}
			newTerm = sb.ToString();
		}

		public static string ToString(DateTime startTime, DateTime endTime)
		{
			var formats = Resources.Strings.Year_Month_Day_Formats.Split(formatSeparator);
			string dateTemplate = formats[0];

			TimeSpan detailSpan = endTime - startTime;
			string str = string.Empty;
			// The display granularity comes from the span length. For example, a 30-day span uses
			// the first year-month pattern, and a span of 366 days or more returns an empty
			// string.
			if (detailSpan < TimeSpan.FromDays(1))
			{
				// 日
				str = startTime.ToString(dateTemplate, Resources.Strings.Culture);
			}
			else if (detailSpan < TimeSpan.FromDays(31))
			{
				// 月
				var nMonthTemplate = Resources.Strings.Year_Month_Formats.Split(formatSeparator)[0];
				str = startTime.ToString(nMonthTemplate, Resources.Strings.Culture);
			}
			else if (detailSpan < TimeSpan.FromDays(366))
			{
				// 年(1年未満)
				var yearTemplate = Resources.Strings.Year_Formats.Split(formatSeparator)[0];
				str = startTime.ToString(yearTemplate, Resources.Strings.Culture);
			}
			return str;
		}
	}
}
