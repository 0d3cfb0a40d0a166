// Stand-in for Unity's Material: colour, texture, offset and shader properties kept as values.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

		public Shader shader;

		/// <summary>
		/// Kept apart from the values SetVector stores; in Unity, color is the shader's _Color
		/// property.
		/// </summary>
		public Color color = Color.white;

		public Texture mainTexture;

		public int renderQueue = 2000;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name + " (Instance)";
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
			_floats = new Dictionary<string, float>(source._floats);
			_vectors = new Dictionary<string, Vector4>(source._vectors);
			_offsets = new Dictionary<string, Vector2>(source._offsets);
		}

		public Vector2 mainTextureOffset
		{
			get { Vector2 offset; return _offsets.TryGetValue("_MainTex", out offset) ? offset : Vector2.zero; }
			set { _offsets["_MainTex"] = value; }
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			_offsets[name] = value;
		}

		public void SetFloat(string name, float value)
		{
			_floats[name] = value;
		}

		public void SetVector(string name, Vector4 value)
		{
			_vectors[name] = value;
		}
	}
}
