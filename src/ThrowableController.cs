/*
 * Manages a player's throwable item. It reads the kind and starting count from SettingsManager,
 * spends one per throw, and runs a timed coroutine that freezes the player, plays the throw
 * animation, takes an object from ObjectPool after a delay and launches it with a physics force. A
 * local throw goes through Throw, which also sends the throw in networked modes. A remote copy is
 * replayed through SimulateThrow with the sent position, rotation and force. A launched C4 is kept
 * in myActiveC4 until an explode press or an explode message detonates it. MyStart must run before
 * any input, since every handler reads the player it stores.
 */
using UnityEngine;
using System.Collections;

public class ThrowableController : MonoBehaviour
{
	public enum ThrowableType
	{
		Grenade,
		C4,
		Molotov
	}
	
	public ThrowableType selectedThrowable;
	
	/// <summary>
	/// Upper bound for remainingThrowableAmmo. MyStart and RefillThrowables clamp the saved count
	/// to it, so 12 saved grenades with the default 8 gives 8.
	/// </summary>
	public int maxThrowableAmmo = 8;
	public int remainingThrowableAmmo;
	
	public Transform grenadeThrowPosition;
	/// <summary>
	/// Seconds into the animation when the object is released. The rest of grenadeThrowDuration is
	/// waited after release, so with 0.5 and 1.0 the player is held for 0.5 s before and 0.5 s
	/// after the launch.
	/// </summary>
	public float grenateEjectAt = 0.5f;
	public float grenadeReceiveAnimationDuration = 2.8f;
	public float getUpDuration = 1.5f;
	public int grenadeThrowForce = 300;
	public float grenadeThrowDuration = 1.0f;
	
	[Header ("Prefab Names")]
	public string grenadePrefabName = "Grenade";
	public string c4PrefabName = "C4";
	public string molotovPrefabName = "Molotov";
	
	private Player player;
	
	/// <summary>
	/// Most recent C4 launched through either coroutine. Both explode paths act on it, and it is
	/// not cleared after Explode.
	/// </summary>
	private C4Explode myActiveC4 = null;
	
	/// <summary>
	/// A Molotov selection matches neither branch, so it sets no HUD graphic and leaves
	/// remainingThrowableAmmo at its current value.
	/// </summary>
	public void MyStart (Player givenPlayer)
	{
		player = givenPlayer;
		
		selectedThrowable = SettingsManager.Throwable;
		
		if(selectedThrowable == ThrowableType.Grenade)
		{
			HudManager.Instance.setThrowableGraphicGrenade ();
			if(SettingsManager.GRENADES > maxThrowableAmmo)
			{
				remainingThrowableAmmo = maxThrowableAmmo;
			}
			else
			{
				remainingThrowableAmmo = SettingsManager.GRENADES;
			}
		}
		else if (selectedThrowable == ThrowableType.C4)
		{
			HudManager.Instance.setThrowableGraphicC4 ();
			if(SettingsManager.C4s > maxThrowableAmmo)
			{
				remainingThrowableAmmo = maxThrowableAmmo;
			}
			else
			{
				remainingThrowableAmmo = SettingsManager.C4s;
			}
		}
		
		HudManager.Instance.setThrowableAmmo (remainingThrowableAmmo);
		
		enabled = true;
		Debug.Log ("Equipped throwable " + selectedThrowable);
	}
	
	/// <summary>
	/// Applies the same clamp as MyStart for the type already selected, without changing the player
	/// or the type.
	/// </summary>
	public void RefillThrowables()
	{
		if (selectedThrowable == ThrowableType.Grenade) 
		{
			HudManager.Instance.setThrowableGraphicGrenade ();
			if(SettingsManager.GRENADES > maxThrowableAmmo)
			{
				remainingThrowableAmmo = maxThrowableAmmo;
			}
			else
			{
				remainingThrowableAmmo = SettingsManager.GRENADES;
			}
		}
		else if (selectedThrowable == ThrowableType.C4)
		{
			HudManager.Instance.setThrowableGraphicC4 ();
			if (SettingsManager.C4s > maxThrowableAmmo) {
				remainingThrowableAmmo = maxThrowableAmmo;
			} else {
				remainingThrowableAmmo = SettingsManager.C4s;
			}
		}
		HudManager.Instance.setThrowableAmmo (remainingThrowableAmmo);
	}
	
	/// <summary>
	/// Only this local press sends the explode message. The receiving side uses
	/// ExplodeC4MessageReceived, which detonates without sending, so the message is not echoed
	/// back.
	/// </summary>
	public void UserInputExplodeButton ()
	{
		if (!player.CannotMove)
		{
			if (myActiveC4 != null)
			{
				HudManager.Instance.HideBlastButton ();
				myActiveC4.Explode ();
				MessageManager.Instance.SendC4ExplodeMessage ();
			}
		}
	}
	
	/// <summary>
	/// Ignored while CannotMove is true. Both coroutines set it for the whole throw, so a second
	/// throw cannot start mid-animation.
	/// </summary>
	public void UserInputThrowButton()
	{
		if (!player.CannotMove)
		{
			Throw ();
		}
	}
	
	public void ExplodeC4MessageReceived ()
	{
		if (myActiveC4 != null)
		{
			myActiveC4.Explode ();
		}
	}
	
	/// <summary>
	/// Does nothing at zero ammo. Otherwise it spends one from the local count and from the saved
	/// SettingsManager count, and the HUD updates before the animation starts.
	/// </summary>
	public void Throw ()
	{
		if (remainingThrowableAmmo > 0)
		{
			remainingThrowableAmmo--;
			
			switch (selectedThrowable)
			{
			case ThrowableType.Grenade:
				{
					SettingsManager.GRENADES--;
					break;
				}
			case ThrowableType.C4:
				{
					SettingsManager.C4s--;
					break;
				}
			default:
				break;
			}
			
			HudManager.Instance.setThrowableAmmo (remainingThrowableAmmo);
			
			StartCoroutine(ThrowingProcessCoroutine ());
		}
	}
	
	/// <summary>
	/// Replays a remote throw. It changes no ammo and leaves the mover and IK alone.
	/// </summary>
	public void SimulateThrow (Vector3 throwPosition, Quaternion throwRotation, Vector3 force, ThrowableType type)
	{
		StartCoroutine(ThrowingProcessCoroutine (throwPosition, throwRotation, force, type));
	}
	
	/// <summary>
	/// The parameter hides the selectedThrowable field, so the replay uses the sender's type rather
	/// than this controller's.
	/// </summary>
	private IEnumerator ThrowingProcessCoroutine (Vector3 throwPosition, Quaternion throwRotation, Vector3 force, ThrowableType selectedThrowable)
	{
		player.CannotMove = true;
		player.playerAnimator.PlayGrenadeThrowAnim ();
		
		yield return new WaitForSeconds(grenateEjectAt);
		
		GameObject grenade = ObjectPool.Instance.GetObjectForType (equippedThrowablePrefabName (selectedThrowable), false);
		
		switch(selectedThrowable)
		{
		case ThrowableType.Grenade:
			// Only the local player's copy is set to cause damage; remote copies are set not to.
			if(player.isLocal)
			{
				grenade.GetComponent<GrenadeExplode>().localPlayer = player;
				grenade.GetComponent<GrenadeExplode>().causeDamage = true;
			}
			else
			{
				grenade.GetComponent<GrenadeExplode>().causeDamage = false;
			}
			break;
		case ThrowableType.C4:
			// The C4 rigidbody is made non-kinematic so the AddForce below can move it.
			grenade.GetComponent<Rigidbody>().isKinematic = false;
			myActiveC4 = grenade.GetComponent<C4Explode>();
			
			if(player.isLocal)
			{
				grenade.GetComponent<C4Explode>().localPlayer = player;
				grenade.GetComponent<C4Explode>().causeDamage = true;
				HudManager.Instance.ShowBlastButton ();
			}
			else
			{
				grenade.GetComponent<C4Explode>().causeDamage = false;
			}
			break;
		case ThrowableType.Molotov:
			break;
		}
		
		grenade.transform.position = throwPosition;
		grenade.transform.rotation = throwRotation;
		
		grenade.GetComponent<Rigidbody> ().AddForce (force);
		
		player.playerSounder.PlayGrenadeThrowSound ();
		
		yield return new WaitForSeconds(grenadeThrowDuration - grenateEjectAt);
		
		player.CannotMove = false;
		
		yield return null;
	}
	
	/// <summary>
	/// Local throw path. The launch values are sent before animating so that SimulateThrow on other
	/// clients uses the same position, rotation and force.
	/// </summary>
	private IEnumerator ThrowingProcessCoroutine ()
	{
		// Send this event to others
		if(GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer)
		{
			MessageManager.Instance.SendGrenadeThrowMessage (grenadeThrowPosition.position, grenadeThrowPosition.rotation, 
				grenadeThrowPosition.forward * grenadeThrowForce,
				selectedThrowable);
		}
		
		player.CannotMove = true;
		
		// Remove all velocities
		player.mover.BringToRest ();
		
		// Stop locomotion control
		player.mover.enabled = false;
		
		// Disable IK part of animations because it conflicts with grenade mechanism
		player.playerAnimator.DisableIK ();
		
		player.playerAnimator.PlayGrenadeThrowAnim ();
		
		yield return new WaitForSeconds(grenateEjectAt);
		
		GameObject grenade = ObjectPool.Instance.GetObjectForType (equippedThrowablePrefabName (selectedThrowable), false);
		
		switch(selectedThrowable)
		{
		case ThrowableType.Grenade:
			if(player.isLocal)
			{
				grenade.GetComponent<GrenadeExplode>().localPlayer = player;
				grenade.GetComponent<GrenadeExplode>().causeDamage = true;
			}
			else
			{
				grenade.GetComponent<GrenadeExplode>().causeDamage = false;
			}
			break;
		case ThrowableType.C4:
			// As in the replay path, the rigidbody must be non-kinematic for the force to apply.
			grenade.GetComponent<Rigidbody>().isKinematic = false;
			myActiveC4 = grenade.GetComponent<C4Explode>();
			
			HudManager.Instance.ShowBlastButton ();
			
			if(player.isLocal)
			{
				grenade.GetComponent<C4Explode>().localPlayer = player;
				grenade.GetComponent<C4Explode>().causeDamage = true;
				HudManager.Instance.ShowBlastButton ();
			}
			else
			{
				grenade.GetComponent<C4Explode>().causeDamage = false;
			}
			break;
		case ThrowableType.Molotov:
			break;
		}
		
		grenade.transform.position = grenadeThrowPosition.position;
		grenade.transform.rotation = grenadeThrowPosition.rotation;
		
		grenade.GetComponent<Rigidbody> ().AddForce (grenadeThrowPosition.forward * grenadeThrowForce);
		
		player.playerSounder.PlayGrenadeThrowSound ();
		
		// Waits out the rest of grenadeThrowDuration. IK, movement and the mover are then
		// restored, the reverse of the setup above.
		yield return new WaitForSeconds(grenadeThrowDuration - grenateEjectAt);
		
		// Re-enable IK part of animations now that the throw is done
		player.playerAnimator.EnableIK ();
		
		player.CannotMove = false;
		player.mover.enabled = true;
		
		yield return null;
	}
	
	/// <summary>
	/// Maps a type to its ObjectPool key. A value that matches no case falls through to the
	/// empty-string return.
	/// </summary>
	public string equippedThrowablePrefabName(ThrowableType type)
	{
		switch(type)
		{
		case ThrowableType.Grenade:
			return grenadePrefabName;
		case ThrowableType.C4:
			return c4PrefabName;
		case ThrowableType.Molotov:
			return molotovPrefabName;
		default:
			break;
		}
		
		return string.Empty;
	}
}
