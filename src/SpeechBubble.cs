/*
 * Shows one of four icon bubbles over a character, fading the container in, holding it for
 * lastingTime and fading it out.
 */
using UnityEngine;
using System.Collections;

public class SpeechBubble : MonoBehaviour
{
	public enum SpeechBubbleMode
	{
		ALERT,
		SHOOT,
		LOOKINGFOR,
		CONFUSED
	}

	public GameObject Confused;
	public GameObject Alert;
	public GameObject Shoot;
	public GameObject LookingFor;
	public CanvasGroup Container;

	public bool speechBubbleActive = false;

	public float lastingTime = 2f;
	public float fadeTime = 0.5f;


	public void ShowSpeechBubble (SpeechBubbleMode mode)
	{
		// Requests during a running bubble are dropped, so the mode cannot change mid-show.
		if (speechBubbleActive)
			return;

		SetMode (mode);
		StopAllCoroutines ();
		StartCoroutine (Run());
	
	}

	IEnumerator Run()
	{
		//fade in 
		speechBubbleActive = true;
		Container.gameObject.SetActive (true);
		Container.alpha = 0f;
		while(Container.alpha < 1f)
		{
			// Alpha rises by fadeTime per second: at 0.5 a full fade in takes about 2 seconds, and
			// the fade out the same.
			Container.alpha += Time.deltaTime*fadeTime;
			yield return null;
		}

		//wait
		yield return new WaitForSeconds (lastingTime);

		//fade out
		while(Container.alpha > 0f)
		{
			Container.alpha -= Time.deltaTime*fadeTime;
			yield return null;
		}
		
		speechBubbleActive = false;
		Container.gameObject.SetActive (false);

		yield return null;
	}	

	public void SetMode(SpeechBubbleMode mode)
	{
		// Hides every icon first so only the chosen one shows.
		Alert.SetActive (false);
		Shoot.SetActive (false);
		LookingFor.SetActive (false);
		Confused.SetActive (false);
		switch (mode) {
		case SpeechBubbleMode.CONFUSED:
			Confused.SetActive (true);
			break;

		case SpeechBubbleMode.ALERT:
			Alert.SetActive (true);
			break;
		case SpeechBubbleMode.SHOOT:
			Shoot.SetActive (true);
			break;

		case SpeechBubbleMode.LOOKINGFOR:
			LookingFor.SetActive (true);
			break;
		}
	}
}
