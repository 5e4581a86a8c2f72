/*
 * Registers the scene's AI-tagged objects and tracks which cover points they occupy. MyStart must
 * run first: in single player, or a coop match in LAN or GooglePlay mode, it fills AllAis, the
 * static aiPlayers map and PlayersManager.players, collects Cover-tagged transforms and starts
 * every AI. In non-coop LAN or GooglePlay matches it destroys every AI-tagged object instead. AIs
 * then ask FindMostAppropriateCover or RandomCoverPoint for a cover, which records the pick in
 * both AIUsingCover and coversInUse, and NotUsingCover releases it. MGSAlert runs a one-shot
 * slow-motion effect that ResetAIs and RemoveAllAI re-arm.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (AudioSource))]
public class AIController : MonoBehaviour {
	public AudioClip mgsAlertAudio;
	/// <summary>
	/// The first instance to be enabled becomes Instance; later ones leave it alone.
	/// </summary>
	public static AIController Instance;
	/// <summary>
	/// Static, so it outlives this component; it is emptied only through RemoveAllAI, which
	/// OnDestroy and MyStart call.
	/// </summary>
	public static Dictionary<string, Player> aiPlayers = new Dictionary<string, Player> ();
	public List<AI> AllAis = new List<AI> ();
	public List<Transform> CoverPoints = new List<Transform> ();
	/// <summary>
	/// May list a transform twice when two AIs take the same cover; each release removes one entry,
	/// so the point stays taken until both have left.
	/// </summary>
	public List<Transform> coversInUse = new List<Transform> ();
	/// <summary>
	/// Holds a key for every registered AI, null while it has no cover; the indexer in AIUsedCover
	/// and NotUsingCover throws for an AI that MyStart did not register.
	/// </summary>
	public Dictionary<AI, Transform> AIUsingCover = new Dictionary<AI, Transform> ();
	public string aiDefaultGun = "P250";
	/// <summary>
	/// Set by MGSAlert so the alert effect plays once until it is cleared.
	/// </summary>
	private bool firstShockDone;
	private AudioSource audioSource;
	private GameObject[] AIGOs;
	private GameObject[] CoverGOs;

	void OnEnable () {
		if (Instance == null)
			Instance = this;
	}

	void OnDestroy () {
		RemoveAllAI ();
	}

	public void RemoveAllAI () {
		AllAis.Clear ();
		aiPlayers.Clear ();
		CoverPoints.Clear ();
		coversInUse.Clear ();
		AIUsingCover.Clear ();
		firstShockDone = false;
	}

	public void MyStart () {
		audioSource = GetComponent <AudioSource> ();
		// Clearing first keeps the Add calls below from throwing on keys left by an earlier call.
		if (AllAis.Count > 0) {
			RemoveAllAI ();
		}
		switch (GameManager.connectionMode) {
		case GameManager.ConnectionModes.SinglePlayer:
			//find the AI and Cover Gameobject
			AIGOs = GameObject.FindGameObjectsWithTag (GameManager.TAG_AI);
			foreach (GameObject AIGO in AIGOs) {
				AllAis.Add (AIGO.GetComponent <AI> ());
				AIUsingCover.Add (AIGO.GetComponent <AI> (), null);

				// Keyed by GameObject name, so two AI objects sharing a name make this Add throw.
				aiPlayers.Add (AIGO.name, AIGO.GetComponent <Player> ());
				PlayersManager.players.Add (AIGO.name, AIGO.GetComponent <Player> ());
			}
			CoverGOs = GameObject.FindGameObjectsWithTag (GameManager.TAG_COVER);

			foreach (GameObject CoverGO in CoverGOs) {
				CoverPoints.Add (CoverGO.transform);
			}
			// Runs after registration because it walks AllAis.
			InitializeAIs ();
			break;

		case GameManager.ConnectionModes.LAN:
			// Coop matches start the scene AIs as single player does; other online modes remove every AI.
			if (GameManager.matchType == MatchManager.MatchType.COOP) {
				// C# does not allow falling through, so goto case jumps into the single player
				// branch.
				goto case GameManager.ConnectionModes.SinglePlayer;
			} else {
				//for normal matches (somebody won't be in the game) , delete every AI
				AIGOs = GameObject.FindGameObjectsWithTag (GameManager.TAG_AI);
				foreach (GameObject AIGO in AIGOs) {
					Destroy (AIGO);
				}
			}
			break;

		case GameManager.ConnectionModes.GooglePlay:
			if (GameManager.matchType == MatchManager.MatchType.COOP) {
				goto case GameManager.ConnectionModes.SinglePlayer;
			} else {
				//for normal matches (somebody won't be in the game) , delete every AI
				AIGOs = GameObject.FindGameObjectsWithTag (GameManager.TAG_AI);
				foreach (GameObject AIGO in AIGOs) {
					Destroy (AIGO);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Each AI's Player is set up with its current gun name and the selected difficulty, then the
	/// AI starts against PlayersManager.localPlayer, which must already be set.
	/// </summary>
	public void InitializeAIs () {
		foreach (AI AIScript in AllAis) {
			AIScript.GetComponent <Player> ().InitializeAIInstance (AIScript.gun.name, GameManager.selectedDifficulty);
			AIScript.MyStart (PlayersManager.localPlayer, GameManager.selectedDifficulty);
		}
	}

	/// <summary>
	/// Puts every AI back at its initialPosition, re-enables its script and pathfinder, respawns it
	/// with its gun and restarts it, and clears the alert flag.
	/// </summary>
	public void ResetAIs () {
		foreach (AI AIScript in AllAis) {
			AIScript.transform.position = AIScript.initialPosition;
			AIScript.enabled = true;
			AIScript.pathfinder.enabled = true;
			AIScript.GetComponent <Player> ().AIRespawn (AIScript.initialPosition, AIScript.gun.name);
			AIScript.MyStart (PlayersManager.localPlayer, GameManager.selectedDifficulty);
			firstShockDone = false;
		}
	}

	/// <summary>
	/// Later calls do nothing until ResetAIs or RemoveAllAI clears the flag.
	/// </summary>
	public void MGSAlert () {
		if (firstShockDone)
			return;
		firstShockDone = true;
		StartCoroutine (FirstShockEffect ());
	}

	private IEnumerator FirstShockEffect () {
		SanUtils.PlaySound (mgsAlertAudio, audioSource);
		Camera.main.GetComponent <UnityStandardAssets.ImageEffects.ColorCorrectionCurves> ().enabled = true;
		Time.timeScale = 0.3f;
		// WaitForSeconds counts scaled time, so at a timeScale of 0.3 this one second lasts about
		// 3.3 real seconds before normal speed and the camera's colour correction are restored.
		yield return new WaitForSeconds (1f);
		Time.timeScale = 1f;
		Camera.main.GetComponent <UnityStandardAssets.ImageEffects.ColorCorrectionCurves> ().enabled = false;
		yield return null;
	}

	/// <summary>
	/// Only objects whose collider falls inside the sphere and that carry the Cover tag count, so a
	/// cover point needs a collider to be found here.
	/// </summary>
	public List<Transform> CoversInRange (Vector3 position, float range) {
		List<Transform> coversInRange = new List<Transform> ();
		Collider[] cols;
		cols = Physics.OverlapSphere (position, range);
		if (cols != null) {
			for (int i = 0; i < cols.Length; i++) {
				if (cols [i].tag == GameManager.TAG_COVER) {
					coversInRange.Add (cols [i].transform);
				}
			}
		}
		return coversInRange;
	}

	/// <summary>
	/// Casts from the cover toward the player; the point counts as hidden when the first thing hit
	/// is not Player-tagged, or when nothing is hit at all.
	/// </summary>
	private bool IsCoverPointHidden(Vector3 coverPointPosition, Vector3 activePlayerPosition) {
		RaycastHit hit;
		if(Physics.Raycast(coverPointPosition, activePlayerPosition-coverPointPosition, out hit)) {
			if(hit.collider.tag == GameManager.TAG_PLAYER)
				return false;
			else
				return true;
		}
		return true;
	}

	/// <summary>
	/// Picks any cover point, taken or not, and records it for this AI; CoverPoints must hold at
	/// least one entry or the index throws.
	/// </summary>
	public Transform RandomCoverPoint (AI ai) {
		Transform cover = CoverPoints [Random.Range (0, CoverPoints.Count)].transform;
		UsingACoverPoint (ai, cover);
		return cover;
	}

	/// <summary>
	/// Order of preference: a hidden free cover in range, then any free cover in range, then a
	/// random free cover from all points, or any one when every cover is in use.
	/// </summary>
	public Transform FindMostAppropriateCover (AI ai, Vector3 activePlayerPosition) {
		//get all the covers in range
		List <Transform> coversInRange = CoversInRange (ai.transform.position, ai.coverRange);


		//HIDDEN CHECK: look for a hidden and empty cover
		foreach (Transform cover in coversInRange) {
			if (IsCoverPointHidden (cover.position, activePlayerPosition) && IsCoverPointUnused (cover)) {
				UsingACoverPoint (ai, cover);
				return cover;
			}
		}


		//WE DIDNT FIND HIDDEN AND EMPTY
		foreach (Transform cover in coversInRange) {
			if (IsCoverPointUnused (cover)) {
				UsingACoverPoint (ai, cover);
				return cover;
			}
		}

		//WE DIDNT FIND EMPTY COVER POINT. SELECT A RANDOM ONE
		Transform randomCover = CoverPoints [Random.Range (0, CoverPoints.Count)].transform;
		// Keeps drawing while the pick is taken and some free point exists; when every point is
		// taken the first draw stands. With 4 points and 1 free, each draw has a one-in-four
		// chance of ending the loop.
		while(!IsCoverPointUnused (randomCover) && CoverPoints.Exists (IsCoverPointUnused)) {
			randomCover = CoverPoints [Random.Range (0, CoverPoints.Count)].transform;
		}
		UsingACoverPoint (ai, randomCover);
		return randomCover;
	}

	public bool IsCoverPointUnused (Transform coverpoint) {
		return !coversInUse.Contains (coverpoint);
	}

	/// <summary>
	/// Releases the AI's previous cover before marking the new one.
	/// </summary>
	public void UsingACoverPoint (AI ai, Transform coverpoint) {
		AIUsedCover (ai, coverpoint);
		coversInUse.Add (coverpoint);
	}

	/* Dictionary managing: */
	public void AIUsedCover (AI ai, Transform cover) {
		// An AI switching covers through UsingACoverPoint frees its old point here, so it keeps
		// only one entry in coversInUse.
		if (AIUsingCover [ai] != null) {
			NotUsingCoverPoint (AIUsingCover [ai]);
		}
		AIUsingCover [ai] = cover;
	}

	public void NotUsingCoverPoint (Transform coverpoint) {
		coversInUse.Remove (coverpoint);
	}

	/// <summary>
	/// Does nothing when the AI holds no cover; otherwise frees the point and sets the entry back
	/// to null.
	/// </summary>
	public void NotUsingCover (AI ai) {
		if (AIUsingCover [ai] != null) {
			NotUsingCoverPoint (AIUsingCover [ai]);
			AIUsingCover [ai] = null;
		}
	}
}
