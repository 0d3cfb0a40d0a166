/*
 * Chooses a decoration container prefab by the selected level's number, loads it from Resources
 * and parents the new instance under this object.
 */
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
		string containerPrefabName = string.Empty;
		// Ranges are inclusive, and a later matching set overrides an earlier one. For example,
		// with sets 1–10 and 5–15, level 7 uses the second.
		foreach (DecorationSet decorationSet in decorations)
		{
			if (number >= decorationSet.fromLevel && number <= decorationSet.toLevel)
			{
				containerPrefabName = decorationSet.ContainerPrefabName;
			}
		}
		// When no range matches, the default prefab name is used.
		if (string.IsNullOrEmpty(containerPrefabName))
		{
			containerPrefabName = DefaultContainerPrefabName;
		}
		string pathToContainerPrefab = getPathToContainerPrefab(containerPrefabName);
		GameObject containerPrefab = Resources.Load<GameObject>(pathToContainerPrefab);
		GameObject container = Object.Instantiate(containerPrefab);
		container.transform.parent = transform;
	}

	private string getPathToContainerPrefab(string containerPrefabName)
	{
		return "DecorationsPrefabs/" + containerPrefabName;
	}
}
