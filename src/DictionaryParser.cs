/*
 * Reads a comma-separated text file at originPath when the component starts, and writes each entry
 * on its own line to destinationPath. For example, "cat,dog" becomes two lines, and an empty field
 * between commas becomes a blank line.
 */
using System.IO;
using UnityEngine;

public class DictionaryParser : MonoBehaviour
{
	public string originPath;

	public string destinationPath;

	private void Start()
	{
		StreamReader streamReader = new StreamReader(originPath);
		StreamWriter streamWriter = new StreamWriter(destinationPath);
		string line = streamReader.ReadLine();
		while (line != null)
		{
			string[] entries = line.Split(",".ToCharArray());
			for (int i = 0; i < entries.Length; i++)
			{
				streamWriter.WriteLine(entries[i]);
			}
			line = streamReader.ReadLine();
		}
		streamReader.Close();
		streamWriter.Close();
	}

	private void Update()
	{
	}
}
