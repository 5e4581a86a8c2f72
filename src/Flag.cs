/*
 * A capturable flag that shows a capture button to local players whose team does not own it, and
 * swaps its model to the owning team's.
 */
using UnityEngine;

public class Flag : MonoBehaviour {

	public GameObject flagA;
	public GameObject flagB;
	public GameObject flagNone;
	public int flagid;

	/// <summary>
	/// Until changeFlag runs this is 999, so the button shows for any team ID other than 999.
	/// </summary>
	private int ownedByTeam = 999;

	void Start() {
		resetFlag();
		//Each flag has an identifier
		string flagIDString = gameObject.name.Substring(4);
		flagid = int.Parse(flagIDString);
	}

	public void OnTriggerEnter(Collider other) {
		if(other.gameObject.layer == GameManager.LAYER_LocalPlayer && other.GetComponent<Player>().teamID != ownedByTeam) {
			HudManager.Instance.ShowFlagButton (this);
		}
	}

	public void OnTriggerExit(Collider other) {
		if(other.gameObject.layer == GameManager.LAYER_LocalPlayer) {
			HudManager.Instance.HideFlagButton ();
		}
	}

	public void changeFlag (int newOwnerTeam) {

		HudManager.Instance.ChangeFlagIcon (flagid, newOwnerTeam);

		ownedByTeam = newOwnerTeam;

		flagA.SetActive (false);
		flagB.SetActive (false);
		flagNone.SetActive (false);
		// Team 0 shows flagA; any other team shows flagB.
		if (newOwnerTeam == 0) {
			flagA.SetActive (true);
		} else {
			flagB.SetActive (true);
		}
	}

	/// <summary>
	/// Only swaps the models; ownedByTeam keeps its value.
	/// </summary>
	public void resetFlag () {

		flagA.SetActive (false);
		flagB.SetActive (false);
		flagNone.SetActive (true);
	}

	public int getOwnerTeamID() {
		return ownedByTeam;
	}
}
