using System.Collections.Generic;
using UnityEngine;

/** The texts of one language, by identifier. */
public class LanguageImplementation
{
	private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

	public LanguageImplementation(string languageID)
	{
		this.languageID = languageID;
	}

	public string languageID { get; private set; }

	/** Reads a table whose first row names the columns: "Identifier", then one column per language.
	 * The texts of this language are taken from the column named like its languageID.
	 */
	public void LoadTextsFromTabDelimitedTable(string table)
	{
		TabDelimitedTableReader reader = new TabDelimitedTableReader(table);
		if (reader.rowCount == 0)
		{
			Debug.LogError("Localisation table for " + languageID + " is empty");
			return;
		}

		int column = System.Array.IndexOf(reader.GetRow(0), languageID);
		// Below 1 also rejects column 0, which holds the identifiers, not texts.
		if (column < 1)
		{
			Debug.LogError("Localisation table has no column " + languageID);
			return;
		}

		// Row 0 is the header.
		for (int i = 1; i < reader.rowCount; i++)
		{
			string[] row = reader.GetRow(i);
			// Rows too short for this column are skipped. For a repeated identifier, the later row
			// wins.
			if (row.Length > column)
			{
				_texts[row[0]] = row[column];
			}
		}
	}

	public bool TryGetText(string identifier, out string text)
	{
		return _texts.TryGetValue(identifier, out text);
	}
}
