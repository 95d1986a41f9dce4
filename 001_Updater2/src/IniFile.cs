using System;
using System.Collections.Generic;
using System.IO;

namespace Updater2
{
	/// <summary>
	/// Odczyt i zapis kluczy plików INI; zapis zachowuje pozostałe sekcje i klucze pliku.
	/// </summary>
	public static class IniFile
	{
		/// <summary>
		/// Wartość klucza z sekcji albo null, gdy go nie ma.
		/// </summary>
		public static string ReadIniFileString(string path, string section, string key)
		{
			var lines = ReadLines(path);
			int sectionEnd;
			int index = FindKey(lines, section, key, out sectionEnd);
			return index < 0 ? null : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
		}

		public static void WriteIniFileString(string path, string section, string key, string value)
		{
			var lines = ReadLines(path);
			int sectionEnd;
			int index = FindKey(lines, section, key, out sectionEnd);
			var entry = key + "=" + value;
			if (index >= 0)
				lines[index] = entry;
			else if (sectionEnd >= 0)
				lines.Insert(sectionEnd, entry);
			else
				lines.AddRange(new[] { "[" + section + "]", entry });
			File.WriteAllLines(path, lines);
		}

		private static List<string> ReadLines(string path)
		{
			return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
		}

		/// <summary>
		/// Indeks wiersza klucza w sekcji (albo -1); sectionEnd to miejsce za ostatnim wierszem sekcji (-1, gdy sekcji brak).
		/// </summary>
		private static int FindKey(List<string> lines, string section, string key, out int sectionEnd)
		{
			string current = null;
			sectionEnd = -1;
			for (int i = 0; i < lines.Count; i++)
			{
				var line = lines[i].Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					current = line.Substring(1, line.Length - 2).Trim();
					if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
						sectionEnd = i + 1;
				}
				else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && line.Length > 0)
				{
					sectionEnd = i + 1;
					int separator = line.IndexOf('=');
					if (separator > 0 && string.Equals(line.Substring(0, separator).Trim(), key, StringComparison.OrdinalIgnoreCase))
						return i;
				}
			}
			return -1;
		}
	}
}
