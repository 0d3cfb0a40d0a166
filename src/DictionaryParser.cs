using System.IO;
using UnityEngine;

public class DictionaryParser : MonoBehaviour
{
	public string originPath;

	public string destinationPath;

	/// <summary>
	/// Runs once at Start. It writes every comma-separated entry of originPath on its own line in
	/// destinationPath, and lines without commas copy unchanged.
	/// </summary>
	private void Start()
	{
		StreamReader streamReader = new StreamReader(originPath);
		StreamWriter streamWriter = new StreamWriter(destinationPath);
		string text = streamReader.ReadLine();
		while (text != null)
		{
			string[] array = text.Split(",".ToCharArray());
			for (int i = 0; i < array.Length; i++)
			{
				streamWriter.WriteLine(array[i]);
			}
			text = streamReader.ReadLine();
		}
		streamReader.Close();
		streamWriter.Close();
	}

	private void Update()
	{
	}
}
