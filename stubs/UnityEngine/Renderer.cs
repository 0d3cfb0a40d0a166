// Stand-in for Unity's Renderer, SpriteRenderer and MeshRenderer: drawing settings kept as values; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _instance;

		public bool enabled = true;

		public Material sharedMaterial;

		public int sortingOrder;

		public int sortingLayerID;

		/// <summary>This renderer's own copy of its shared material, made at the first read.</summary>
		public Material material
		{
			get
			{
				if (_instance == null || _instance != sharedMaterial)
				{
					_instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Standard"));
					sharedMaterial = _instance;
				}
				return _instance;
			}
			set
			{
				sharedMaterial = value;
				_instance = value;
			}
		}

		internal override void AfterClone(Component original)
		{
			_instance = null;
		}

		/// <summary>A unit square at the transform, scaled as the transform.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}
}
