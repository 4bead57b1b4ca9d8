using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads a data table Resources/<file>.csv: the first line names the columns; each value becomes
/// a boxed int, else a float (written with a decimal point), else a string.
/// </summary>
public class CSVReader
{
	public static List<Dictionary<string, object>> Read(string file)
	{
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		TextAsset data = Resources.Load<TextAsset>(file);
		string[] lines = data.text.Replace("\r", "").Split('\n');
		if (lines.Length < 2) return list;

		string[] header = lines[0].Split(',');
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i].Trim() == string.Empty) continue;
			string[] values = lines[i].Split(',');
			Dictionary<string, object> entry = new Dictionary<string, object>();
			for (int j = 0; j < header.Length && j < values.Length; j++)
			{
				string value = values[j].Trim();
				int n;
				float f;
				if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
					entry[header[j].Trim()] = n;
				else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
					entry[header[j].Trim()] = f;
				else
					entry[header[j].Trim()] = value;
			}
			list.Add(entry);
		}
		return list;
	}
}
