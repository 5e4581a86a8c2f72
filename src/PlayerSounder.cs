/*
 * Plays the player's hit, death and throw clips on its one AudioSource; each call sets that
 * source's clip through SanUtils.PlaySound, so a new sound cuts off the one playing.
 */
using UnityEngine;

public class PlayerSounder : MonoBehaviour {
	public AudioClip receiveBulletSound, grenadeReceiveSound, meleeReceiveSound, deathSound, grenadeThrowSound;

	AudioSource audioSource;

	void Awake()
	{
		audioSource = GetComponent<AudioSource> ();
	}

	public void PlayReceiveBulletSound()
	{
		SanUtils.PlaySound (receiveBulletSound, audioSource);
	}

	public void PlayGrenadeReceiveSound()
	{
		SanUtils.PlaySound (grenadeReceiveSound, audioSource);
	}

	public void PlayMeleeReceiveSound()
	{
		SanUtils.PlaySound (meleeReceiveSound, audioSource);
	}

	public void PlayDeathSound()
	{
		SanUtils.PlaySound (deathSound, audioSource);
	}

	public void PlayGrenadeThrowSound()
	{
		SanUtils.PlaySound (grenadeThrowSound, audioSource);
	}
}
