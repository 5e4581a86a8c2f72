/*
 * Picks voice lines for AI characters without repeating a clip until its set runs out, and spaces
 * them in time. Start copies each inspector array into its working list; GetUniqueRandomAudioClip
 * draws and removes from that list, refilling it when empty. PlayVoice applies a shared random gap
 * of minAudioGap to maxAudioGap seconds, plus separate timers for some types, before playing on
 * the caller's AudioSource. SpeakForPlayerDeath plays a player-died line from the killer's object
 * one second later.
 */
using UnityEngine;

using System.Collections.Generic;

public class AIVoice : MonoBehaviour {
	public static AIVoice Instance;
	public enum DialogueType {
		GetAlerted,
		RunForCover,
		EngageEnemy,
		Curses,
		LookingForPlayer,
		PlayerDied,
		FellowTerroristDied,
		PlayerNotFound
	}

	/// <summary>
	/// Working copies that shrink as clips are drawn; hidden because Start rebuilds them from the
	/// arrays below.
	/// </summary>
	[HideInInspector]
	public List<AudioClip> AvailGetAlerted;
	[HideInInspector]
	public List<AudioClip> AvailEngageEnemy;
	[HideInInspector]
	public List<AudioClip> AvailCurses;
	[HideInInspector]
	public List<AudioClip> AvailRunForCover;
	[HideInInspector]
	public List<AudioClip> AvailLookingForPlayer;
	[HideInInspector]
	public List<AudioClip> AvailPlayerDied;
	[HideInInspector]
	public List<AudioClip> AvailFellowTerroristDied;
	[HideInInspector]
	public List<AudioClip> AvailPlayerNotFound;

	public float minAudioGap = 3;
	public float maxAudioGap = 6;

	private float lastEngageAudioTime;
	private float lastCurseAudioTime;
	private float lastAudioTime;

	public AudioClip[] GetAlerted, EngageEnemy, Curses, RunForCover, LookingForPlayer, PlayerDied, FellowTerroristDied, PlayerNotFound;
	public Transform player;

	private string killerName;

	void OnEnable () {
		if (Instance == null)
			Instance = this;
	}

	void Start () {
		FillList (AvailCurses, Curses);
		FillList (AvailEngageEnemy, EngageEnemy);
		FillList (AvailFellowTerroristDied, FellowTerroristDied);
		FillList (AvailGetAlerted, GetAlerted);
		FillList (AvailPlayerNotFound, PlayerNotFound);
		FillList (AvailLookingForPlayer, LookingForPlayer);
		FillList (AvailPlayerDied, PlayerDied);
		FillList (AvailRunForCover, RunForCover);
		lastAudioTime = Time.time;
	}

	private void FillList (List <AudioClip> list, AudioClip[] array) {
		list.Clear ();
		foreach (AudioClip clip in array) {
			list.Add (clip);
		}
	}

	/// <summary>
	/// Returns null for an empty array. With clips A, B and C, three draws return each once, then
	/// the list refills, so a repeat can only happen across a refill. The list must already have
	/// been filled by Start, or indexing an empty list throws.
	/// </summary>
	private AudioClip GetUniqueRandomAudioClip (List <AudioClip> list, AudioClip[] array) {
		if (array.Length == 0)
			return null;
		AudioClip randomClip = list [Random.Range (0, list.Count)];
		list.Remove (randomClip);
		if (list.Count == 0) {
			FillList (list, array);
		}
		return randomClip;
	}

	//call this from soldier
	public void SpeakForPlayerDeath (string killerName) {
		this.killerName = killerName;
		// Invoke calls by method name after one second; killerName is read then, so a second call
		// within that second makes both use the newer name.
		Invoke ("speadForDead", 1f);
	}

	private void speadForDead () {
		// The killer is looked up by GameObject name and must carry an AudioSource.
		SanUtils.PlaySound (GetUniqueRandomAudioClip (AvailPlayerDied, PlayerDied), GameObject.Find (killerName).GetComponent <AudioSource> ());
	}

	public void SpeakForTerroristDeath() {
	}

	public bool PlayVoice (AudioSource audioSource, DialogueType dialogueType, string playerName) {
		// The gap is drawn afresh on every call: with the last line at 10 s, a call at 14 s passes
		// only when the draw is 4 or less. A clip still playing on this source also blocks.
		if (audioSource.isPlaying || (Time.time < lastAudioTime + Random.Range (minAudioGap, maxAudioGap)))
			return false;
		print ("Playing Sound: " + dialogueType.ToString ());
		// This is stamped before the per-type checks and put back when no clip was started, so a
		// call the EngageEnemy or Curses gap rejects does not restart the shared gap.
		float previousAudioTime = lastAudioTime;
		lastAudioTime = Time.time;

		switch (dialogueType) {
		case DialogueType.GetAlerted:
			SanUtils.PlaySound (GetUniqueRandomAudioClip (AvailGetAlerted, GetAlerted), audioSource);
			return true;

		case DialogueType.RunForCover:
			SanUtils.PlaySound (GetUniqueRandomAudioClip (AvailRunForCover, RunForCover), audioSource);
			return true;

		case DialogueType.EngageEnemy:
			// On top of the shared gap, engagement lines have their own gap timed from the last
			// one.
			if (Time.time > lastEngageAudioTime + Random.Range (minAudioGap, maxAudioGap)) {
				lastEngageAudioTime = Time.time;
				SanUtils.PlaySound (GetUniqueRandomAudioClip (AvailEngageEnemy, EngageEnemy), audioSource);
				return true;
			}
			break;

		case DialogueType.Curses:
			if (Time.time > lastCurseAudioTime + Random.Range (minAudioGap, maxAudioGap)) {
				lastCurseAudioTime = Time.time;
				SanUtils.PlaySound (GetUniqueRandomAudioClip (AvailCurses, Curses), audioSource);
				return true;
			}
			break;

		case DialogueType.LookingForPlayer:
			// These two types are gated by the Curses timer but do not move it.
			if (Time.time > lastCurseAudioTime + Random.Range (minAudioGap, maxAudioGap)) {
				SanUtils.PlaySound (GetUniqueRandomAudioClip (AvailLookingForPlayer, LookingForPlayer), audioSource);
				return true;
			}
			break;

		case DialogueType.PlayerNotFound:
			if (Time.time > lastCurseAudioTime + Random.Range (minAudioGap, maxAudioGap)) {
				SanUtils.PlaySound (GetUniqueRandomAudioClip (AvailPlayerNotFound, PlayerNotFound), audioSource);
				return true;
			}
			break;

		case DialogueType.PlayerDied:
			break;

		case DialogueType.FellowTerroristDied:
			break;

		default:
			break;
		}

		lastAudioTime = previousAudioTime;
		return false;
	}

}
