// The "DictionaryParser" scene: the word-list converter, with the origin and destination paths given after the scene's name.
using System.Linq;

namespace Host
{
	public static partial class Scenes
	{
		static void DictionaryParserScene()
		{
			DictionaryParser parser = Build.Add<DictionaryParser>(Build.Obj("DictionaryParser"));
			parser.originPath = Arguments.ElementAtOrDefault(1);
			parser.destinationPath = Arguments.ElementAtOrDefault(2);
		}
	}
}
