/*
 * Lets the player drag a control to a new place. A ghost image follows the pointer, and on release
 * the real control jumps to the ghost. Its local position is then saved under Key, the value that
 * HUD.RefreshUI reads back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UNCDraggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
{
	public Image ghost;
	[HideInInspector]
	public string Key;

	void Awake()
	{
		// The ghost is not a raycast target, so it never blocks drop events on the controls
		// beneath it.
		ghost.raycastTarget = false;
		ghost.enabled = false;
	}

	public void OnBeginDrag (PointerEventData eventData)
	{
		ControlsReposition.Instance.SetDirty();
		ghost.transform.position = transform.position;
		ghost.enabled = true;
	}

	public void OnDrag (PointerEventData eventData)
	{
		// Moves by the pointer delta, not to the pointer position, so the ghost keeps its offset
		// from the finger.
		ghost.transform.position += (Vector3) eventData.delta;
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		transform.position = ghost.transform.position;

		Saver.SaveVector3(Key, transform.localPosition);

		ghost.enabled = false;
	}

	/// <summary>
	/// Only checks that the dragged object is another draggable and logs it; positions are not
	/// changed here.
	/// </summary>
	public void OnDrop (PointerEventData data)
	{
		GameObject dropped = data.pointerDrag;
		if (data.pointerDrag == null) return;
		
		var draggable = dropped.GetComponent<UNCDraggable>();
		if (draggable == null) return;

		Debug.Log("dropped  " + dropped.name + " onto " + gameObject.name);
	}
}
