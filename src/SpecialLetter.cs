using System.Collections.Generic;

// A letter placed on a level's grid by the level data (rock, ink, ice, rescue item...).
public class SpecialLetter
{
	public int row;
	public int column;
	public LetterType type;

	/// <summary>
	/// Reads one "row-column-type" piece, e.g. "2-3-8".
	/// </summary>
	public static SpecialLetter CreateSpecialLetter(string serializedLetter)
	{
		SpecialLetter letter = new SpecialLetter();
		string[] values = serializedLetter.Split("-".ToCharArray());
		letter.row = int.Parse(values[0]);
		letter.column = int.Parse(values[1]);
		letter.type = (LetterType)int.Parse(values[2]);
		return letter;
	}

	/// <summary>
	/// Pieces joined by ';', "0" when there is none.
	/// </summary>
	public static string Serialize(List<SpecialLetter> letters)
	{
		string text = string.Empty;
		if (letters != null)
		{
			foreach (SpecialLetter letter in letters)
			{
				if (text.Length != 0)
				{
					text += ";";
				}
				text += letter.row + "-" + letter.column + "-" + (int)letter.type;
			}
		}
		return (text.Length != 0) ? text : "0";
	}
}
