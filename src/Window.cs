/*
 * Hosts five modal dialog panels: info, wait, action, enter-name and color select. Each Show
 * method fills its texts and stores any callbacks, then hides every panel through HideAllWindows.
 * After that it activates the host and its panel and raises OnWindowShow, so one panel shows at a
 * time. The button handlers and Update's keys close everything first, then run the stored callback
 * once and clear it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Window : MonoBehaviour
{
	[Header ("Invoked on every window show/hide")]
	public UnityEvent OnWindowShow;
	[Header ("Invoked on every window show/hide")]
	public UnityEvent OnWindowHide;

	//Info Window
	[Header ("Info Window")]
	public GameObject InfoWindow;
	public Text infoWindowTitle;
	public Text infoWindowMatter;
	public delegate void OnWindowDone ();


	//Wait Window
	[Header ("Wait Window")]
	public GameObject WaitWindow;
	public Text waitWindowMatter;
	//Action Window
	[Header ("Action Window")]
	public GameObject ActionWindow;
	public Text actionWindowTitle;
	public Text actionWindowMatter;
	public delegate void OnWindowPositiveButton ();

	public delegate void OnWindowNegativeButton ();


	//Enter Name Window
	[Header ("Enter-Name Window")]
	public GameObject EnterNameWindow;
	public InputField inputField;

	//Color Select Window
	[Header ("Color Select Window")]
	public GameObject ColorSelectWindow;
	public ColorPicker colorPicker;
	public delegate void OnWindowSelectColor (Color color);


	public OnWindowSelectColor onSelectColor;
	public OnWindowDone onDone;
	public OnWindowPositiveButton onPositive;
	public OnWindowNegativeButton onNegative;

	void Update ()
	{
		// Escape acts as cancel: it dismisses an info window or takes the action window's negative
		// path.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (InfoWindow.activeInHierarchy) {
				Done ();
			}
			if (ActionWindow.activeInHierarchy) {
				OnClickNegativeButton ();
			}
		}
		// Submit acts as confirm: it dismisses an info window or runs the action window's positive
		// callback.
		if (Input.GetButtonDown ("Submit")) {
			if (InfoWindow.activeInHierarchy) {
				Done ();
			}
			if (ActionWindow.activeInHierarchy) {
				OnClickPositiveButton ();
			}
		}
	}

	public void ShowColorSelectWindow (Color initialColor, OnWindowSelectColor onSelectColor)
	{
		colorPicker.CurrentColor = initialColor;
		this.onSelectColor = onSelectColor;

		// Drops any onNegative left over from an earlier action window.
		onNegative = null;
		HideAllWindows ();
		gameObject.SetActive (true);
		ColorSelectWindow.SetActive (true);
		OnWindowShow.Invoke ();
	}

	public void ShowWaitWindow (string content)
	{
		waitWindowMatter.text = content;

		HideAllWindows ();
		gameObject.SetActive (true);
		WaitWindow.SetActive (true);
		OnWindowShow.Invoke ();
	}

	public void ShowEnterNameWindow ()
	{
		inputField.text = SettingsManager.NameOffline;


		HideAllWindows ();
		gameObject.SetActive (true);
		EnterNameWindow.SetActive (true);
		OnWindowShow.Invoke ();
	}

	public void ShowInfoWindow (string heading, string content)
	{
		infoWindowTitle.text = heading;
		infoWindowMatter.text = content;
		// This form clears any earlier onDone, so Done only closes the window.
		onDone = null;

		HideAllWindows ();
		gameObject.SetActive (true);
		InfoWindow.SetActive (true);
		OnWindowShow.Invoke ();
	}

	public void ShowInfoWindow (string heading, string content, OnWindowDone onDone)
	{
		infoWindowTitle.text = heading;
		infoWindowMatter.text = content;
		this.onDone = onDone;

		HideAllWindows ();
		gameObject.SetActive (true);
		InfoWindow.SetActive (true);
		OnWindowShow.Invoke ();
	}

	/// <summary>
	/// onNegative defaults to null, so cancelling then only closes the window.
	/// </summary>
	public void ShowActionWindow (string heading, string content, OnWindowPositiveButton onPositive, OnWindowNegativeButton onNegative = null)
	{
		actionWindowTitle.text = heading;
		actionWindowMatter.text = content;
		this.onPositive = onPositive;
		this.onNegative = onNegative;

		HideAllWindows ();
		gameObject.SetActive (true);
		ActionWindow.SetActive (true);
		OnWindowShow.Invoke ();
	}

	/// <summary>
	/// Acts only when the host is active and the wait panel is showing, so a different open dialog
	/// is left alone.
	/// </summary>
	public void HideWaitWindow ()
	{
		if (this.gameObject.activeInHierarchy) {
			if (WaitWindow.activeInHierarchy)
				HideAllWindows ();
		}
	}

	/// <summary>
	/// Deactivates every panel and the host, then raises OnWindowHide. Every Show method calls this
	/// first, so OnWindowHide also fires just before each OnWindowShow.
	/// </summary>
	public void HideAllWindows ()
	{
		ColorSelectWindow.SetActive (false);
		InfoWindow.SetActive (false);
		WaitWindow.SetActive (false);
		ActionWindow.SetActive (false);
		EnterNameWindow.SetActive (false);

		this.gameObject.SetActive (false);

		OnWindowHide.Invoke ();
	}

	/// <summary>
	/// Hides the window before passing the picker's current color to the callback, which then runs
	/// once and is cleared.
	/// </summary>
	public void OnClickSelectColorButton ()
	{
		HideAllWindows ();
		if (onSelectColor != null) {
			onSelectColor (colorPicker.CurrentColor);
			onSelectColor = null;
		}
	}

	public void OnClickPositiveButton ()
	{
		HideAllWindows ();
		if (onPositive != null) {
			OnWindowPositiveButton positive = onPositive;
			// Cleared before the call so a repeated click or Submit cannot run it twice, and a
			// window the callback opens keeps its own.
			onPositive = null;
			positive ();
		}
	}

	public void OnClickNegativeButton ()
	{
		HideAllWindows ();
		if (onNegative != null) {
			onNegative ();
			onNegative = null;
		}
	}

	public void Done ()
	{
		HideAllWindows ();
		if (onDone != null) {
			onDone ();
			onDone = null;
		}
	}


}
