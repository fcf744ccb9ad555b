using System.Collections.Generic;

/** Rows of a text table: one row per line, cells separated by tabs. Empty lines are skipped. */
public class TabDelimitedTableReader
{
	private readonly List<string[]> _rows = new List<string[]>();

	public TabDelimitedTableReader(string text)
	{
		foreach (string line in text.Split('\n'))
		{
			string row = line.TrimEnd('\r');
			if (row.Length > 0)
			{
				_rows.Add(row.Split('\t'));
			}
		}
	}

	public int rowCount
	{
		get { return _rows.Count; }
	}

	public string[] GetRow(int index)
	{
		return _rows[index];
	}
}
