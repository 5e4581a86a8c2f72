/*
 * Drives the menu screens: it claims the shared Instance, passes button clicks on to GameManager,
 * GooglePlayConnection and the Window dialogs, and shows a preview of the chosen single-player
 * map. For map and time voting, ShowMapVoter or ShowTimeVoter hides every vote row, opens its
 * panel and starts CountTo, which drains a timer image and closes the panel when the time is up.
 * SetVote reveals one row as counts arrive.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	public Window WindowManager;
	//Instance
	public static UIManager Instance;
	//Link to the Hud Manager
	public HudManager hudManager;

	[Header ("Single Player Map Selector")]
	public Image displayImage;
	public GameObject playButton;

	public Image star1,star2,star3;
	public Text time;

	[Header ("Main-Main Screens")]
	public GameObject IAPScreen;
	public WeaponSelector WeaponSelector;

	[Header ("Character Customizer")]
	public GameObject wholeCharacterCustomizer;

	[Header ("LAN Map Selector")]
	public GameObject lanMapSelector;
	public GameObject lanTimeSelector;

	[Header ("Lan Compatible Text")]
	public Text lanCompatibleText;
	public Text lanCompatibleText2;

	[Header ("Map Voting")]
	public GameObject wholeMapVotingSystem;
	public Image mapTimerImage;
	public GameObject disableVotingGO;

	public Text CarnageVotes;
	public Text TheaterVotes;
	public Text VillaVotes;
	public Text FallerVotes;
	public Text ApocalypseVotes;
	public Text CompanyVotes;

	[Header ("Time Voting")]
	public GameObject wholeTimeVotingSystem;
	public Image timeVotingTimerImage;

	public Text threeMinute;
	public Text FiveMinute;
	public Text TenMinute;
	public Text FifteenMinute;

	/// <summary>
	/// Hides each label's parent row rather than the label, so the whole entry stays out of sight
	/// until SetVote shows it again.
	/// </summary>
	public void ClearMapVotes(){
		CarnageVotes.transform.parent.gameObject.SetActive (false);
		TheaterVotes.transform.parent.gameObject.SetActive (false);
		VillaVotes.transform.parent.gameObject.SetActive (false);
		FallerVotes.transform.parent.gameObject.SetActive (false);
		ApocalypseVotes.transform.parent.gameObject.SetActive (false);
		CompanyVotes.transform.parent.gameObject.SetActive (false);
	}

	public void DisableVoting(){
		disableVotingGO.SetActive(true);
	}

	public void ClearTimeVotes(){
		threeMinute.transform.parent.gameObject.SetActive (false);
		FiveMinute.transform.parent.gameObject.SetActive (false);
		TenMinute.transform.parent.gameObject.SetActive (false);
		FifteenMinute.transform.parent.gameObject.SetActive (false);
		
	}

	/// <summary>
	/// Example: amount 3 shows the row and sets the label to "3 Votes".
	/// </summary>
	public void SetVote(int amount, Text text){
		text.transform.parent.gameObject.SetActive (true);
		text.text = amount + " Votes";
	}

	/// <summary>
	/// Example: forDuration 10 drains mapTimerImage from full to empty over about 10 seconds of
	/// scaled time, then closes the panel.
	/// </summary>
	public void ShowMapVoter(float forDuration){
		ClearMapVotes ();
		disableVotingGO.SetActive (false);
		wholeMapVotingSystem.SetActive (true);
		StartCoroutine (CountTo (mapTimerImage, 1, 0, wholeMapVotingSystem, forDuration));
	}

	public void ShowTimeVoter(float forDuration){
		ClearTimeVotes ();
		disableVotingGO.SetActive (false);
		wholeTimeVotingSystem.SetActive (true);
		StartCoroutine (CountTo (timeVotingTimerImage, 1, 0, wholeTimeVotingSystem, forDuration));
	}

	/// <summary>
	/// Each frame, fillAmount is lerped by elapsed/duration, and the timer advances after the
	/// yield, so the first frame shows imageStart. Example: duration 4, after 1 second progress is
	/// 0.25 and fill is 0.75. A duration of 0 or less skips the loop and closes the panel at once.
	/// </summary>
	IEnumerator CountTo (Image image, float imageStart, float imageEnd, GameObject objectToDisable, float duration)
	{
		float timer = 0f;
		while (timer < duration) {
			float progress = timer / duration;
			image.fillAmount = Mathf.Lerp (imageStart, imageEnd, progress);
			yield return null;
			timer += Time.deltaTime;
		}
		//*** This part is skipped after StopCoroutine is called
		image.fillAmount = imageEnd;
		objectToDisable.SetActive (false);
		disableVotingGO.SetActive (false);
	}

	public void ShowIAPScreen ()
	{
		IAPScreen.SetActive (true);
	}

	public void ShowLANCompatibleVersion ()
	{
		lanCompatibleText.text = "Joins With Version " + GameManager.Instance.compatibleMultiplayerVersion;

		lanCompatibleText2.text = "Joins With Version " + GameManager.Instance.compatibleMultiplayerVersion;
	}

	void OnEnable ()
	{
		// Only the first enabled instance claims the static slot, and it is not cleared on
		// disable.
		if (Instance == null)
			Instance = this;
	}

	void OnApplicationFocus (bool focus)
	{
		if (focus) {
			WindowManager.HideWaitWindow ();
		}
	}

	public void OnClickChangeNameButton ()
	{
		WindowManager.ShowEnterNameWindow ();
	}



	/// <summary>
	/// The scene name goes to GameManager before the sprite is picked. Names match
	/// case-sensitively, and an unknown name leaves displayImage as it was.
	/// </summary>
	public void SetPlaySceneSinglePlayer (string name)
	{
		GameManager.Instance.SetSPPlayScene (name);

		switch (name) {
		case "Carnage":
			displayImage.sprite = MapImages.Instance.carnage;
			break;
		case "Villa":
			displayImage.sprite = MapImages.Instance.villa;
			break;
		case "Apocalypse":
			displayImage.sprite = MapImages.Instance.apocalypse;
			break;
		case "Company":
			displayImage.sprite = MapImages.Instance.company;
			break;
		case "Theater":
			displayImage.sprite = MapImages.Instance.theater;
			break;
		case "Faller":
			displayImage.sprite = MapImages.Instance.faller;
			break;
		default:
			break;
		}
		
	}
	public void OnQuickMatchButton ()
	{
		GameManager.Instance.StartQuickMatch ();
	}

	public void OnCustomMatchButton ()
	{
		GameManager.Instance.StartWithInvitationScreen ();
	}

	public void OnShowInboxButton ()
	{
		GooglePlayConnection.Instance.ShowInbox ();
	}

	public void OnSinglePlayerButton ()
	{
		GameManager.Instance.StartSinglePlayer ();
	}

	/// <summary>
	/// The quit callback runs only on confirm. No negative handler is passed, so cancelling just
	/// closes the dialog.
	/// </summary>
	public void OnPressExitButton ()
	{
		Window.OnWindowPositiveButton exit = () => {
			
			Time.timeScale = 1;
			Application.Quit ();
		};
		Instance.WindowManager.ShowActionWindow ("Exit Game", "Sure you want to close this game?", exit);
	}

}
