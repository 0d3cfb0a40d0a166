// Scene-building helpers for the host's scene builders: objects, components and UI as the inspector would set them.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	public static class Build
	{
		public static GameObject Obj(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			return go;
		}

		public static T Add<T>(GameObject go) where T : Component
		{
			return go.AddComponent<T>();
		}

		// A fixed caption is given by its strings.csv key, which LocalizedText replaces by the language's text at Start;
		// an empty text is the scripts' to fill.
		public static Text Label(string name, string text, Transform parent)
		{
			Text label = Add<Text>(Obj(name, parent));
			label.text = text;
			if (text != "")
			{
				Add<LocalizedText>(label.gameObject);
			}
			return label;
		}

		// A fixed caption on a TextMesh Pro text: its strings.csv key, replaced at Start.
		public static void Caption(TMP_Text text, string key)
		{
			text.text = key;
			Add<LocalizedText>(text.gameObject);
		}

		public static Button UIButton(string name, string label, Transform parent, UnityAction onClick)
		{
			GameObject go = Obj(name, parent);
			Add<Image>(go);
			Button button = Add<Button>(go);
			Label("Text", label, go.transform);
			if (onClick != null)
			{
				button.onClick.AddListener(onClick);
			}
			return button;
		}
	}
}
