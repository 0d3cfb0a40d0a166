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

		/// <summary>Outside a frame's drawing (WaitForEndOfFrame) Unity reads no picture and logs an error: recorded.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			if (!StandIn.Player.drawing)
			{
				StandIn.Record.Add("Texture2D", "ReadPixels outside a drawing frame");
			}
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
