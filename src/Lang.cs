using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The texts of the current language, read from the Localize table, and the number and time
/// formats shown on screen.
/// </summary>
public class Lang
{
	// Units of Unit(): one letter per thousand, e.g. 1,234,567 shows as 1.23M.
	static readonly string[] units = { "", "K", "M", "B", "T", "Qa", "Qi" };

	Dictionary<int, LocalizeDB> wordDic = new Dictionary<int, LocalizeDB>();

	public eLang Current { get; set; }

	/// <summary>
	/// Reads the Localize table: a row per word ID with one column per eLang name. A language
	/// without a column, or an empty cell, falls back to English.
	/// </summary>
	public Lang(eLang current)
	{
		Current = current;

		foreach (Dictionary<string, string> row in GameData.LoadTable(eTable.Localize))
		{
			LocalizeDB db = new LocalizeDB();
			foreach (eLang lang in Enum.GetValues(typeof(eLang)))
			{
				string word;
				if (row.TryGetValue(lang.ToString(), out word) && string.IsNullOrEmpty(word) == false)
				{
					db.Word.Add(lang, word);
				}
			}
			wordDic.Add(int.Parse(row["ID"], CultureInfo.InvariantCulture), db);
		}
	}

	/// <summary>
	/// The text of a word ID in the current language; an ID the table lacks shows as "#id".
	/// </summary>
	public string Word(int id)
	{
		LocalizeDB db;
		if (wordDic.TryGetValue(id, out db) == false)
		{
			return "#" + id;
		}

		string word;
		if (db.Word.TryGetValue(Current, out word) || db.Word.TryGetValue(eLang.EN, out word))
		{
			return word;
		}
		return "#" + id;
	}

	/// <summary>
	/// Gold in full with thousands separators, e.g. 1,234,567.
	/// </summary>
	public string Gold(long value)
	{
		return Gold(value, false);
	}

	/// <summary>
	/// Gold in full, or shortened with a unit (see Unit) where space is small: costs and pop-ups.
	/// </summary>
	public string Gold(long value, bool shortUnit)
	{
		if (shortUnit)
		{
			return Unit(value);
		}
		return value.ToString("#,##0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A number with at most three digits and a unit per thousand, cut rather than rounded:
	/// 999 → 999, 1234 → 1.23K, 45678 → 45.6K, 1234567 → 1.23M.
	/// </summary>
	public string Unit(long value)
	{
		string sign = value < 0 ? "-" : string.Empty;
		double number = Math.Abs((double)value);

		int unit = 0;
		while (number >= 1000d && unit < units.Length - 1)
		{
			number /= 1000d;
			++unit;
		}

		if (unit == 0)
		{
			return sign + number.ToString("0", CultureInfo.InvariantCulture);
		}

		int decimals = number < 10d ? 2 : (number < 100d ? 1 : 0);
		double scale = Math.Pow(10d, decimals);
		number = Math.Floor(number * scale) / scale;
		string format = decimals == 2 ? "0.##" : (decimals == 1 ? "0.#" : "0");
		return sign + number.ToString(format, CultureInfo.InvariantCulture) + units[unit];
	}

	/// <summary>
	/// Seconds as hours:minutes:seconds, e.g. 3725 → 01:02:05. Below zero shows 00:00:00.
	/// </summary>
	public string TimeSecToHHMMSS(int sec)
	{
		sec = Math.Max(0, sec);
		return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", sec / 3600, sec / 60 % 60, sec % 60);
	}

	/// <summary>
	/// Minutes as hours:minutes, e.g. 90 → 01:30. Below zero shows 00:00.
	/// </summary>
	public string TimeMinToHHMM(int min)
	{
		min = Math.Max(0, min);
		return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", min / 60, min % 60);
	}
}
