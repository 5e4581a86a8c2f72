using UnityEngine;

public class Helper
{
	/// <summary>
	/// Depth first over every descendant, inactive ones too; null when none has that name.
	/// </summary>
	public static GameObject FindInChildren(GameObject go, string name)
	{
		foreach (Transform child in go.transform)
		{
			if (child.name == name)
				return child.gameObject;
			GameObject found = FindInChildren(child.gameObject, name);
			if (found != null)
				return found;
		}
		return null;
	}

	public static void DestroyChildren(Transform parent)
	{
		foreach (Transform child in parent)
			Object.Destroy(child.gameObject);
	}

	public static string Truncate(string value, int maxLength)
	{
		return value.Length <= maxLength ? value : value.Substring(0, maxLength);
	}
}
