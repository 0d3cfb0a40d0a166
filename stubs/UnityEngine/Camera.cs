// Stand-in for Unity's Camera: an orthographic camera at its transform position; viewport and world points map through its size and the screen aspect.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>
		/// Also accepts a camera named MainCamera, or else the first enabled camera; Unity needs
		/// the MainCamera tag and otherwise gives null.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object found in FindObjectsOfType(typeof(Camera)))
				{
					Camera camera = (Camera)found;
					if (!camera.enabled)
					{
						continue;
					}
					if (camera.CompareTag("MainCamera") || camera.name == "MainCamera")
					{
						return camera;
					}
					if (first == null)
					{
						first = camera;
					}
				}
				return first;
			}
		}

		public float aspect
		{
			get { return pixelWidth / (float)pixelHeight; }
		}

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		/// <summary>
		/// Ignores the camera's rotation and perspective mode, unlike Unity.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 origin = transform.position;
			return new Vector3(origin.x + (position.x - 0.5f) * 2f * orthographicSize * aspect,
				origin.y + (position.y - 0.5f) * 2f * orthographicSize, origin.z + position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 origin = transform.position;
			return new Vector3((position.x - origin.x) / (2f * orthographicSize * aspect) + 0.5f,
				(position.y - origin.y) / (2f * orthographicSize) + 0.5f, position.z - origin.z);
		}
	}
}
