// Stand-in for Unity's Transform: local values and hierarchy; world position = parent's position + parent's scale * local position (rotation kept as a value).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;

		/// <summary>
		/// These are public fields here, so a part such as localPosition.x can be assigned in
		/// place, which Unity's properties reject at compile time.
		/// </summary>
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		protected internal Transform() { }

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.position + Vector3.Scale(parentValue.lossyScale, localPosition); }
			set { localPosition = parentValue == null ? value : Divide(value - parentValue.position, parentValue.lossyScale); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 lossyScale { get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); } }

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place here; Unity would move it among the scene's root
			// objects.
			if (parentValue != null)
			{
				List<Transform> list = parentValue.children;
				list.Remove(this);
				list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
			}
		}

		internal bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.parentValue)
			{
				if (t == other)
				{
					return true;
				}
			}
			return false;
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentValue || destroyed)
			{
				return;
			}
			if (p != null && p.IsChildOf(this))
			{
				Debug.LogError("Can't make " + name + " a child of its own descendant " + p.name);
				return;
			}
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool before = gameObject.activeInHierarchy;
			if (parentValue != null)
			{
				parentValue.children.Remove(this);
			}
			parentValue = p;
			if (p != null)
			{
				p.children.Add(this);
			}
			if (worldPositionStays)
			{
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = Divide(scale, ps);
				position = pos;
				rotation = rot;
			}
			Lifecycle.HierarchyChanged(gameObject, before);
		}

		internal void CopyFrom(Transform old)
		{
			localPosition = old.localPosition;
			localRotation = old.localRotation;
			localScale = old.localScale;
			parentValue = old.parentValue;
			if (parentValue != null)
			{
				parentValue.children[parentValue.children.IndexOf(old)] = this;
			}
			children.AddRange(old.children);
			foreach (Transform c in children)
			{
				c.parentValue = this;
			}
			old.children.Clear();
		}

		internal void DetachQuietly()
		{
			if (parentValue != null)
			{
				parentValue.children.Remove(this);
				parentValue = null;
			}
		}

		internal void Attach(Transform p)
		{
			parentValue = p;
			p.children.Add(this);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
