// Stand-in for the ColorPicker UI widget: holds the colour the picker currently shows.
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
	public Color CurrentColor { get; set; } = Color.white;
}
