using UnityEngine;

[System.Serializable]
public class DecorationSet
{
	public string ContainerPrefabName;

	public int fromLevel;

	public int toLevel;
}
public class Decoration : MonoBehaviour
{
	public string DefaultContainerPrefabName;

	public DecorationSet[] decorations;

	private void Start()
	{
		int number = Singleton<LevelsManager>.Instance.selectedLevel.number;
		string text = string.Empty;
		DecorationSet[] array = decorations;
		// Range bounds are inclusive and the loop does not stop at a match. If ranges overlap, the
		// last matching set wins.
		foreach (DecorationSet decorationSet in array)
		{
			if (number >= decorationSet.fromLevel && number <= decorationSet.toLevel)
			{
				text = decorationSet.ContainerPrefabName;
			}
		}
		// The default is used when no range covers the level, or when the matching set has an
		// empty name.
		if (string.IsNullOrEmpty(text))
		{
			text = DefaultContainerPrefabName;
		}
		string pathToContainerPrefab = getPathToContainerPrefab(text);
		// Loads Resources/DecorationsPrefabs/<name> and parents the instance under this object.
		GameObject original = Resources.Load<GameObject>(pathToContainerPrefab);
		GameObject gameObject = Object.Instantiate(original);
		gameObject.transform.parent = base.transform;
	}

	private string getPathToContainerPrefab(string containterPrefabName)
	{
		return "DecorationsPrefabs/" + containterPrefabName;
	}
}
