using System;
using UnityEngine;

public class ElvaroUtils
{
	public static void PlaySound(AudioClip clip, AudioSource source)
	{
		SanUtils.PlaySound(clip, source);
	}

	/// <summary>
	/// "RRGGBBAA".
	/// </summary>
	public static Color HexToColor(string hex)
	{
		return new Color(Channel(hex, 0), Channel(hex, 2), Channel(hex, 4), Channel(hex, 6));
	}

	public static string ColorToHex(Color color)
	{
		return Hex(color.r) + Hex(color.g) + Hex(color.b) + Hex(color.a);
	}

	static float Channel(string hex, int index)
	{
		return Convert.ToByte(hex.Substring(index, 2), 16) / 255f;
	}

	static string Hex(float channel)
	{
		return Mathf.RoundToInt(channel * 255).ToString("X2");
	}

	/// <summary>
	/// Replaces the list's children with count fresh items, hands each to setup and sizes the list
	/// to fit them.
	/// </summary>
	public static void PopulateList(GameObject list, GameObject itemPrefab, int count, float itemHeight, Action<GameObject, int> setup)
	{
		Helper.DestroyChildren(list.transform);
		for (int i = 0; i < count; i++)
		{
			GameObject item = GameObject.Instantiate(itemPrefab);
			item.transform.SetParent(list.transform, false);
			setup(item, i);
		}
		RectTransform rect = list.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, count * itemHeight);
	}
}
