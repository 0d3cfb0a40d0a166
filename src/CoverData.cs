/*
 * Converts covers to and from text, writing each as row-column-type with the type's integer value.
 */
using System.Collections.Generic;

public class CoverData
{
	public int row;

	public int column;

	public LetterCoverType type;

	public static CoverData CreateCover(string serializedCover)
	{
		CoverData coverData = new CoverData();
		// Handles a single entry; a semicolon-joined list is not split here.
		string[] parts = serializedCover.Split("-".ToCharArray());
		coverData.row = int.Parse(parts[0]);
		coverData.column = int.Parse(parts[1]);
		coverData.type = (LetterCoverType)int.Parse(parts[2]);
		return coverData;
	}

	public static string Serialize(List<CoverData> covers)
	{
		string text = string.Empty;
		for (int i = 0; i < covers.Count; i++)
		{
			CoverData coverData = covers[i];
			if (i != 0)
			{
				text += ";";
			}
			text += coverData.row + "-" + coverData.column + "-" + (int)coverData.type;
		}
		// Entries are joined by semicolons, so (2,3,type 1) and (0,4,type 0) give "2-3-1;0-4-0",
		// and an empty list gives "0".
		return (text.Length != 0) ? text : "0";
	}
}
