/*
 * Reads and writes subtitles as numbered blocks: a sequence number line, a "start --> end" time
 * line, text lines, then a blank line. LoadSource parses a file block by block into a collection
 * and links each subtitle to its neighbours. WriteToStream writes each subtitle's translated text
 * in the same layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;

namespace STA2
{
	internal static class SubtitleFactory
	{
		public static T ReadFromStream<T>(StreamReader streamReader)
			where T: SingleLangSubtitle, new()
		{
			string temp = string.Empty;

			while (string.IsNullOrEmpty(temp) && !streamReader.EndOfStream)
			{
				temp = streamReader.ReadLine();
			}

			if (!string.IsNullOrEmpty(temp))
			{
				// Blank lines between blocks are skipped first; the first non-blank line must be
				// an integer or int.Parse throws.
				T result = new T() { SequenceNo = int.Parse(temp) };
				temp = streamReader.ReadLine();

				if (temp.Contains(" --> "))
				{
					// For "00:00:01,500 --> 00:00:04,000" the first space is at index 12, and the
					// commas become dots, so the start is parsed from the first 12 characters and
					// the end from index 17 on.
					int splitIndex = temp.IndexOf(' ');
					temp = temp.Replace(",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);

					result.StartsAt = TimeSpan.Parse(temp.Substring(0, splitIndex));
					result.EndAt = TimeSpan.Parse(temp.Substring(splitIndex + 5));
				}
				else
					throw new FormatException("Unexpected format.");

				StringBuilder builder = new StringBuilder();

				// Text lines are joined with line breaks until a blank line or the end of the
				// stream closes the block.
				do
				{
					temp = streamReader.ReadLine();

					if (!string.IsNullOrEmpty(temp))
					{
						if (builder.Length > 0)
							builder.AppendLine();

						builder.Append(temp);
					}
				} while (!streamReader.EndOfStream && !string.IsNullOrEmpty(temp));


				result.OriginalText = builder.ToString();
				return result;
			}
			else
				return null;
		}

		/// <summary>
		/// Writes hours, minutes, seconds and milliseconds with a comma separator; the Days part is
		/// not written.
		/// </summary>
		static string FormatTimeSpan(TimeSpan ts)
		{
			return
				string.Format("{0:00}:{1:00}:{2:00},{3:000}",
					ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
		}

		public static void LoadSource(string fileName, ICollection<Subtitle> coll)
		{
			using (StreamReader streamReader = new StreamReader(fileName))
			{
				// The target is cleared first, so it holds only this file's subtitles.
				coll.Clear();
				Subtitle prev = null;

				while (!streamReader.EndOfStream)
				{
					Subtitle tsi = SubtitleFactory.ReadFromStream<Subtitle>(streamReader);
					if (tsi != null)
					{
						tsi.Previous = prev;
						coll.Add(tsi);

						if (prev != null)
							prev.Next = tsi;

						prev = tsi;
					}
				}
			}
		}

		public static void WriteToStream(StreamWriter sw, IEnumerable<Subtitle> coll)
		{
			foreach (Subtitle item in coll)
			{
				sw.WriteLine(item.SequenceNo);
				sw.WriteLine(
					"{0} --> {1}",
					FormatTimeSpan(item.StartsAt),
					FormatTimeSpan(item.EndAt));
				// Writes TranslatedText, not the parsed OriginalText.
				sw.WriteLine(item.TranslatedText);
				sw.WriteLine();
			}
		}
	}
}
