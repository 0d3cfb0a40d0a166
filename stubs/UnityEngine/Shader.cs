// Stand-in for Unity's Shader: every shader is supported.
namespace UnityEngine
{
	public class Shader : Object
	{
		public bool isSupported
		{
			get { return true; }
		}

		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}
}
