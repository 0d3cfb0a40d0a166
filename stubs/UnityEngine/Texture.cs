// Stand-in for Unity's Texture and Texture2D: a size only; no pixels are kept.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }

		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}

		/// <summary>No image is kept: the bytes are an empty JPEG frame (start and end markers).</summary>
		public byte[] EncodeToJPG()
		{
			return new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 };
		}
	}
}
