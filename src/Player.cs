/*
 * Runs one soldier's life cycle: setup as a local, remote or AI player, taking bullet, melee and
 * grenade hits, dying, ragdolling and respawning. Hits lower health. When it runs out, Die and
 * SimulateDeath set dead, ragdoll the body and destroy the gun, and the hit methods send death
 * messages through MessageManager and record the score. In multiplayer SimulateDeath also starts
 * the respawn coroutine and drops a weapon pickup. CannotMove is the shared lock: the fall plane
 * and the grenade and melee coroutines set it, the coroutines clear it afterwards, and it reads
 * true whenever dead is set. Sibling components are cached in OnEnable and read by the later
 * methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using CodeStage.AntiCheat.ObscuredTypes;

public class Player : MonoBehaviour {
	public bool isLocal;
	public bool isAI;

	public bool bulletCollission;
	public Transform cameraTarget;
	public GameObject oppositeTeamIndicator;
	[HideInInspector]
	public PlayerMover mover;
	[HideInInspector]
	public PlayerInput playerInput;
	[HideInInspector]
	public PlayerAnimator playerAnimator;
	[HideInInspector]
	public GunController gunController;
	[HideInInspector]
	public ThrowableController throwableController;
	[HideInInspector]
	public MeleeController meleeController;
	[HideInInspector]
	public PlayerSounder playerSounder;

	/// <summary>
	/// Set by InitializeLocalInstance to the player this device controls; nothing here clears it.
	/// </summary>
	public static Player LocalInstance;

	[HeaderAttribute("Variables")]

	public float speed = 5.0f;
	public int localPlayersHealth = 15;
	/// <summary>
	/// Health given back by RefillHealth on every respawn and used as the AI's starting health.
	/// </summary>
	public int maxHealth = 10;

	public bool dead;
	public int teamID;
	public int rank;

	/// <summary>
	/// Compared and decremented like an int by the hit methods, and set to 0 rather than going
	/// below it.
	/// </summary>
	public ObscuredInt health = 10;
	public string bloodPrefabName = "Flesh_BulletImpact";

	bool cannotMove;


	//RAGDOLL
	bool IsRagdoll;

	public GameObject shadow;

	/// <summary>
	/// Movement lock shared by falls, grenade knockdowns, melee stuns and death.
	/// </summary>
	public bool CannotMove
	{
		get
		{
			// A dead player stays locked whatever the backing field holds, so clearing the flag at
			// the end of a stun does not free a corpse.
			if (dead) {
				return true;
			}
				
			return cannotMove;
		}

		set
		{
			if (value) {
				// Only locking calls BringToRest; unlocking leaves the mover as it is.
				mover.BringToRest ();
			}


			cannotMove = value;

			// SimulateDeath destroys and nulls the gun, so KeepStraight is touched only when a gun
			// is equipped; it is always the inverse of the lock.
			if (gunController.equippedGun != null) {
				if (value) {
					gunController.equippedGun.KeepStraight = false;
				} else {
					gunController.equippedGun.KeepStraight = true;
				}
			}
				

			// Unlocking always ends the fall animation started by TouchedStartFallingPlane.
			if (value == false) {
				//turn off Fall Animation
				playerAnimator.NotFalling ();
			}


		}
	}

	//MULTIPLAYER

	private void OnApplicationPause(bool pause)
	{
		if (pause) {
			// Pausing during a running networked match leaves it through the HUD's main-menu
			// button, after time scale is restored to normal.
			if (MatchManager.Instance.matchRunning && GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer) {
				print ("OBRONIA: PLAYER CLASS : OnApplicationFocus false, leaving");

				Time.timeScale = 1.0f;
				HudManager.Instance.Btn_BackToMainMenu ();
			}
		}
	}

	void Start()
	{
		// The animator needs this back-reference before its FixedUpdate reads player.isAI.
		playerAnimator.MyStart (this);
	}



	void Update()
	{
	}

	void OnEnable()
	{
		// Cached on enable; the later methods use these fields instead of looking the components
		// up themselves.
		mover = GetComponent<PlayerMover> ();
		playerInput = GetComponent<PlayerInput>();
		playerAnimator = GetComponent<PlayerAnimator> ();
		gunController = GetComponent<GunController> ();
		throwableController = GetComponent<ThrowableController> ();
		meleeController = GetComponent<MeleeController> ();
		playerSounder = GetComponent<PlayerSounder> ();
	}

	/// <summary>
	/// Sets up a remote copy: input and mover are not started, bulletCollission and isAI are false,
	/// and gun, throwables and melee are started with no laser.
	/// </summary>
	public void InitializeNonLocalInstance(string gunPrefabName)
	{
		isLocal = false;
		bulletCollission = false;
		isAI = false;

		//Shape Gun Position
		Transform rightHandTransform = Helper.FindInChildren (gameObject, "RightHand").transform;
		// Reparents the weapon holder onto the hand bone, then replaces weaponPosition with the
		// holder's first child, so a repeated call would reparent that child instead.
		gunController.weaponPosition.parent = rightHandTransform;
		gunController.weaponPosition.localPosition = Vector3.zero;
		gunController.weaponPosition = gunController.weaponPosition.GetChild (0);

		gunController.lazerAllowed = false;
		gunController.MyStart (this, gunPrefabName);
		throwableController.MyStart (this);
		meleeController.MyStart (this);

		// Only the local player's camera target stays active.
		if (cameraTarget != null) {
			cameraTarget.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// AI skips hand reparenting and throwables. It starts at maxHealth (10 by default), or at
	/// localPlayersHealth (15) on realistic difficulty, and on easy its gun deals 1 damage per
	/// bullet. AIRespawn calls this again, so each respawn re-arms the AI and applies these rules
	/// again.
	/// </summary>
	public void InitializeAIInstance(string gunPrefabName, int difficulty)
	{
		isLocal = false;
		bulletCollission = true;
		isAI = true;

		health = maxHealth;

		gunController.lazerAllowed = false;
		gunController.MyStart (this, gunPrefabName);

		if (difficulty == GameManager.DIFFICULTY_EASY) {
			gunController.equippedGun.perBulletDamage = 1;
		}

		if (difficulty == GameManager.DIFFICULTY_REALISTIC) {
			health = localPlayersHealth;
		}

		meleeController.MyStart (this);

		if (cameraTarget != null) {
			cameraTarget.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Registers this as LocalInstance, starts input and mover, shapes the gun position like the
	/// remote path, and points the main camera's SmoothFollow at the camera target.
	/// </summary>
	public void InitializeLocalInstance(string gunPrefabName)
	{
		LocalInstance = this;
		isLocal = true;
		playerInput.MyStart (this);
		mover.MyStart ();
		bulletCollission = true;
		isAI = false;

		//Shape Gun Position
		Transform rightHandTransform = Helper.FindInChildren (gameObject, "RightHand").transform;
		gunController.weaponPosition.parent = rightHandTransform;
		gunController.weaponPosition.localPosition = Vector3.zero;
		gunController.weaponPosition = gunController.weaponPosition.GetChild (0);

		gunController.MyStart (this, gunPrefabName);

		throwableController.MyStart (this);

		meleeController.MyStart (this);

		// With camera movement while shooting turned off, the separate target is disabled and the
		// camera follows the player's root instead.
		if (!SettingsManager.MoveCameraWhileShooting) {
			cameraTarget.gameObject.SetActive (false);
			cameraTarget = this.transform;
		} else {
			cameraTarget.gameObject.SetActive (true);
		}

		Camera.main.GetComponent<UnityStandardAssets.Utility.SmoothFollow> ().target = cameraTarget;
		HudManager.Instance.UpdateZoom (0);
	}

	/// <summary>
	/// Bullet impact for display only: places a pooled blood effect and plays the sound without
	/// touching health.
	/// </summary>
	public void SimulateBulletHit(Vector3 hitPosition)
	{
		GameObject bulletObject = ObjectPool.Instance.GetObjectForType (bloodPrefabName, false);
		bulletObject.transform.position = hitPosition;

		Vector3 myRotation = bulletObject.transform.eulerAngles;
		// Forces the X rotation to 90 degrees and keeps the pooled object's Y and Z.
		myRotation.Set (90.0f, bulletObject.transform.eulerAngles.y, bulletObject.transform.eulerAngles.z);
		bulletObject.transform.eulerAngles = myRotation;

		playerSounder.PlayReceiveBulletSound ();

	}

	/// <summary>
	/// Only a living local player reacts here: it is locked in place and plays the fall animation
	/// until CannotMove is cleared.
	/// </summary>
	public void TouchedStartFallingPlane()
	{
		if (!isLocal || dead) {
			return;
		}
		
		CannotMove = true;

		playerAnimator.Falling ();
	}

	public void TouchedDeathPlane()
	{
		// The owner handles the fall: the local player its own, the host its AI soldiers.
		if (!(isLocal || isAI && PlayersManager.IAmHost ()) || dead) {
			return;
		}


		// The player passes its own name as killer, so SimulateDeath measures the direction from
		// itself and, unless already ragdolled, the push is a zero vector.
		Die (gameObject.name);

		if (isAI) {
			print (" AI Fell Down ");
			if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer) {
				MessageManager.Instance.SendAIDiedMessage (gameObject.name, gameObject.name, MatchManager.KillType.FELLDOWN);
			}
		} else if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer) {
			MessageManager.Instance.SendIDiedMessage (gameObject.name, MatchManager.KillType.FELLDOWN);
		} else {
			HudManager.Instance.ShowSinglePlayerEnding (false);
		}
		// Every path, single-player included, records a FELLDOWN kill with the player as both
		// killer and victim.
		MatchManager.Instance.AddPlayerKilledScore (gameObject.name, gameObject.name, MatchManager.KillType.FELLDOWN);

	}

	/// <summary>
	/// Knockdown sequence: locks movement, disables the root capsule and ragdolls the body away
	/// from the grenade, then waits grenadeReceiveAnimationDuration. If still alive, the player
	/// stands up where the hips landed and waits getUpDuration before unlocking.
	/// </summary>
	IEnumerator ReceiveGrenadeAttack(Vector3 grenadePosition, int force)
	{
		playerSounder.PlayGrenadeReceiveSound ();
		CannotMove = true;

		if (isAI) {
			GetComponent<AI> ().ReceivedGrenadeExplosion ();
		}

		GetComponent<CapsuleCollider> ().enabled = false;

		//Calculate Grenade position relative to me
		Vector3 incomeVector = transform.position - grenadePosition;
		incomeVector = incomeVector.normalized;
		// force is an int, so force/4 is integer division: 8 gives 2 and a push of 20000 along the
		// direction, and anything under 4 gives 0.
		EnableRagdoll (incomeVector * 10000.0f * (force/4));
		
		yield return new WaitForSeconds (throwableController.grenadeReceiveAnimationDuration);

		if (!dead) {

			// The ragdoll moved the bones, not the root, so the root is moved to the hips before
			// the ragdoll is turned off.
			Vector3 newPosition = GetComponent<Animator> ().GetBoneTransform (HumanBodyBones.Hips).position;
			transform.position = newPosition;
            DisableRagdoll();
			GetComponent<CapsuleCollider> ().enabled = true;
			transform.rotation = Quaternion.Euler (0, 0, 0);
			GetComponent<Animator> ().SetTrigger ("getup");

			yield return new WaitForSeconds (throwableController.getUpDuration);
		}

		// Also runs after death, and the CannotMove getter still returns true because dead is set.
		CannotMove = false;
	}

	public void SimulateGrenadeHit(Vector3 grenadePosition, int force)
	{
		StartCoroutine (ReceiveGrenadeAttack (grenadePosition, force));
	}

	/// <summary>
	/// The knockdown always plays, and damage also sets the push strength. Health above damage is
	/// reduced (10 - 4 = 6); otherwise it is set to 0 and, if not already dead, the death is
	/// reported according to the connection mode and scored as EXPLOSIONKILL.
	/// </summary>
	public void TakeGrenadeHit(string hitterId, int damage, Vector3 grenadePosition)
	{
		SimulateGrenadeHit (grenadePosition, damage);

		if (health > damage) {
			health -= damage;
		} else {
			health = 0;
			 
			//I died;
			if (!dead) {
				Die (hitterId);

				if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer) {
					if (isAI) {
						MessageManager.Instance.SendAIDiedMessage (hitterId, gameObject.name, MatchManager.KillType.EXPLOSIONKILL);
					} else {
						MessageManager.Instance.SendIDiedMessage (hitterId, MatchManager.KillType.EXPLOSIONKILL);
					}
				} else {
					if (!isAI) {
						HudManager.Instance.ShowSinglePlayerEnding (false);
					}
				}

				MatchManager.Instance.AddPlayerKilledScore (hitterId, gameObject.name, MatchManager.KillType.EXPLOSIONKILL);
			}
		}

		HudManager.Instance.UpdateHealthBar (this);
	}

	/// <summary>
	/// Lets root motion from the hit animation move the body during the stun, then turns root
	/// motion off and unlocks after meleeAnimDuration.
	/// </summary>
	IEnumerator ReceiveMeleeCoroutine()
	{
		GetComponent<Animator> ().applyRootMotion = true;

		CannotMove = true;
		yield return new WaitForSeconds (meleeController.meleeAnimDuration);

		GetComponent<Animator> ().applyRootMotion = false;
		CannotMove = false;

		yield return null;
	}

	public void SimulateMeleeHit(string hitterId)
	{
		// A locked player, whether dead or already stunned, ignores the hit, so stuns do not
		// stack.
		if (CannotMove) {
			return;
		}

		Player enemy = PlayersManager.GetPlayer (hitterId);
		// Faces the hitter on the horizontal plane by keeping its own height.
		transform.LookAt (new Vector3 (enemy.transform.position.x, transform.position.y, enemy.transform.position.z));

		playerAnimator.PlayMeleeReceiveAnim ();
		playerSounder.PlayMeleeReceiveSound ();

		StartCoroutine (ReceiveMeleeCoroutine ());
	}

	/// <summary>
	/// Uses the same lock check as SimulateMeleeHit, so melee deals no damage during any stun. A
	/// non-lethal hit plays the receive reaction; a lethal one (health 3, damage 3) skips it and
	/// goes straight to death and MELEEKILL scoring.
	/// </summary>
	public void TakeMeleeHit(string hitterId, int damage)
	{

		if (CannotMove) {
			return;
		}

		Player enemy = PlayersManager.GetPlayer (hitterId);
		//I can Die
		if (health > damage) {
			
			health -= damage;

			transform.LookAt (new Vector3 (enemy.transform.position.x, transform.position.y, enemy.transform.position.z));
			playerAnimator.PlayMeleeReceiveAnim ();
			playerSounder.PlayMeleeReceiveSound ();

			StartCoroutine (ReceiveMeleeCoroutine ());
		} else {
			health = 0;
			 
			//I died;
			if (!dead) {
				
				Die (hitterId);

				if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer) {
					if (isAI) {
						MessageManager.Instance.SendAIDiedMessage (hitterId, gameObject.name, MatchManager.KillType.MELEEKILL);
					} else {
						MessageManager.Instance.SendIDiedMessage (hitterId, MatchManager.KillType.MELEEKILL);
					}
				} else {
					if (!isAI) {
						HudManager.Instance.ShowSinglePlayerEnding (false);
					}
				}

				MatchManager.Instance.AddPlayerKilledScore (hitterId, gameObject.name, MatchManager.KillType.MELEEKILL);
			}
		}

		HudManager.Instance.UpdateHealthBar (this);
	}

	public void TakeBulletHit(string hitterId, int damage, Vector3 hitPosition)
	{
		print ("TakeBulletHitCalled hitterId is " + hitterId);

		if (dead) {
			return;	
		}

		if (!dead) {
			// Same pooled blood effect and sound as SimulateBulletHit.
			GameObject bulletObject = ObjectPool.Instance.GetObjectForType (bloodPrefabName, false);
			bulletObject.transform.position = hitPosition;

			Vector3 myRotation = bulletObject.transform.eulerAngles;
			myRotation.Set (90.0f, bulletObject.transform.eulerAngles.y, bulletObject.transform.eulerAngles.z);
			bulletObject.transform.eulerAngles = myRotation;

			playerSounder.PlayReceiveBulletSound ();
		}

		if (health > damage) {
			health -= damage;

			if (isAI) {
				// Only non-lethal hits notify the AI component.
				GetComponent<AI> ().ReceivedBullet ();
			}
		} else {
			health = 0;

			//I died;
			if (!dead) {
				Die (hitterId);

				if (isAI) {
					if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer) {
						// The kill type comes from the distance between hitter and victim, worked
						// out separately for the message and for the score.
						MessageManager.Instance.SendAIDiedMessage (hitterId, gameObject.name, MatchManager.Instance.GetKillTypeByDistance (Vector3.Distance (PlayersManager.GetPlayer (hitterId).transform.position, transform.position)));
					}

				} else {
					if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer) {
						MessageManager.Instance.SendIDiedMessage (hitterId, MatchManager.Instance.GetKillTypeByDistance (Vector3.Distance (PlayersManager.GetPlayer (hitterId).transform.position, transform.position)));
					} else {
						
						HudManager.Instance.ShowSinglePlayerEnding (false);
					}
	
				}

				MatchManager.Instance.AddPlayerKilledScore (hitterId, gameObject.name, MatchManager.Instance.GetKillTypeByDistance (Vector3.Distance (PlayersManager.GetPlayer (hitterId).transform.position, transform.position)));

			}
		}
		HudManager.Instance.UpdateHealthBar (this);
	}

	public void RefillHealth()
	{
		health = maxHealth;
		HudManager.Instance.UpdateHealthBar (this);
	}

	/// <summary>
	/// Runs the shared death sequence, hides the flag and pickup buttons, and in single-player ends
	/// the round at once.
	/// </summary>
	public void Die(string killerId)
	{
		SimulateDeath (killerId);

		HudManager.Instance.HideFlagButton ();
		HudManager.Instance.HidePickupButton ();

		if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer) {
			MatchManager.Instance.EndRoundSinglePlayer ();
		}

	}


	/// <summary>
	/// Only the local player runs this timeline; other players are placed by the replicated
	/// message. The total wait equals multiplayerRespawnTime: with 5 s respawn and 2 s cutscene,
	/// the screen is gray for 2 s and the respawning panel shows for 3 s.
	/// </summary>
	IEnumerator Respawn()
	{
		if (isLocal) {
			Camera.main.GetComponent<Grayscale> ().enabled = true;
			yield return new WaitForSeconds (GameManager.Instance.multiplayerDeathCutsceneTime);

			Camera.main.GetComponent<Grayscale> ().enabled = false;

			// The match can end during either wait, so it is checked again after each one.
			if (MatchManager.Instance.matchRunning) {
				HudManager.Instance.ShowRespawningScreen (GameManager.Instance.multiplayerRespawnTime - GameManager.Instance.multiplayerDeathCutsceneTime);
			}

			yield return new WaitForSeconds(GameManager.Instance.multiplayerRespawnTime - GameManager.Instance.multiplayerDeathCutsceneTime);

			if (MatchManager.Instance.matchRunning) {
				HudManager.Instance.HideRespawningPanel ();

				//Make Replica on me
				Transform respawnPoint = PlayersManager.Instance.spawnPoints [Random.Range (0, PlayersManager.Instance.spawnPoints.Length)];
				transform.position = respawnPoint.position;
				transform.rotation = respawnPoint.rotation;

				// Applies the respawn locally before broadcasting the position to the other
				// players.
				OnReceiveRespawnMessage (respawnPoint.position);

				//Send game wide replication message
				MessageManager.Instance.SendPlayerSpawnPositionToAll (gameObject.name, respawnPoint.position);

			}
		}

		yield return null;
	}

	/// <summary>
	/// Ignored once the match is over.
	/// </summary>
	public void OnReceiveRespawnMessage(Vector3 position)
	{
		if (MatchManager.Instance.matchRunning) {
			transform.position = position;
			DoPlayerRespawnProcess (false);
		}
	}

	public void SinglePlayerRespawn(Vector3 position, bool shotgunAdvantage = false)
	{
		transform.position = position;
		DoPlayerRespawnProcess (shotgunAdvantage);
	}

	/// <summary>
	/// The shared reset runs first. The AI initialization afterwards re-arms the gun and replaces
	/// the refilled health with its difficulty rule.
	/// </summary>
	public void AIRespawn(Vector3 position, string gunPrefabName)
	{
		transform.position = position;

		DoPlayerRespawnProcess (false);
		InitializeAIInstance (gunPrefabName, GameManager.selectedDifficulty);
	}

	/// <summary>
	/// dead is cleared before CannotMove so that the unlock takes effect. Health and throwables are
	/// refilled, the collider and animator are restored, and the animator is rebound.
	/// </summary>
	public void DoPlayerRespawnProcess(bool shotgunAdvantage)
	{
		dead = false;
		CannotMove = false;
		shadow.SetActive (true);
		gunController.IsInsideWall = false;

		RefillHealth ();

		throwableController.RefillThrowables ();

		GetComponent<CapsuleCollider> ().enabled = true;

		DisableRagdoll ();

		// Rebind resets the animator's state after the ragdoll had it disabled.
		GetComponent<Animator> ().Rebind ();

		//Change to spawn gun
		if (!isAI) {

			// Human players get a new gun from their stored player data, or the biggest shotgun
			// when the advantage is given. AI is skipped because AIRespawn equips it afterwards.
			if (PlayersManager.Instance.GetPlayerData (gameObject.name) != null) {

				if (shotgunAdvantage) {
					gunController.MyStart (this, GunDatabase.Instance.biggestShotgun.name);
				} else {
					gunController.MyStart (this, PlayersManager.Instance.GetPlayerData (gameObject.name).gunPrefabName);
				}

			} else {
				print ("PlayerData was null");
			}


			HudManager.Instance.UpdateHealthBar (this);
		}

		print ("Player Respawned");
	}

	/// <summary>
	/// Hands the body to physics: the animator stops and the root rigidbody turns kinematic, then
	/// the limbs become dynamic and the force is applied at the hips.
	/// </summary>
	public void EnableRagdoll(Vector3 force)
	{
		IsRagdoll = true;

		shadow.SetActive (false);

		//Disable Animation
		GetComponent<Animator>().enabled = false;

		//Disable own rigidbody
		GetComponent<Rigidbody>().isKinematic = true;

		// AI models already carry their limb rigidbodies under the pelvis bone and only switch
		// them to dynamic.
		if (isAI) {
			//Turn on hips rigidbody
			GameObject hips = Helper.FindInChildren (gameObject, "Bip001 Pelvis");
			hips.GetComponent<Rigidbody>().isKinematic = false;

			//Turn on all other Body Rigidbodies
			Rigidbody[] bodyRigidbodies = hips.GetComponentsInChildren<Rigidbody> ();
			foreach (Rigidbody rb in bodyRigidbodies) {
				rb.isKinematic = false;
				rb.useGravity = true;
			} 

			hips.GetComponent<Rigidbody> ().AddForceAtPosition (force, hips.transform.position);
		} else {
			// Human models have their ragdoll components built on the Global bone at each call,
			// and DisableRagdoll destroys them again.
			Ragdo ragdoll = new Ragdo ();
			GameObject rootBone = Helper.FindInChildren (gameObject, "Global");
			ragdoll.CreateRagdollComponents (rootBone);

			foreach (Rigidbody rb in ragdoll.allRigidbodies) {
				rb.isKinematic = false;
				rb.useGravity = true;
				if (rb.GetComponent<Collider>() != null) {
					// Colliders become solid for the fall; DisableRagdoll turns them back into
					// triggers.
					rb.GetComponent<Collider> ().isTrigger = false;	
				}

			} 

			// The push goes to the first rigidbody found under the root bone.
			Rigidbody hipsRB = rootBone.GetComponentInChildren<Rigidbody> ();
			hipsRB.GetComponent<Rigidbody> ().AddForceAtPosition (force, hipsRB.transform.position);
		}
	}

	public void DisableRagdoll()
	{
		//Turn off all other Body Joints
		if (isAI) {
			GameObject hips = Helper.FindInChildren (gameObject, "Bip001 Pelvis");
			Rigidbody[] bodyRigidbodies = hips.GetComponentsInChildren<Rigidbody> ();
			foreach (Rigidbody rb in bodyRigidbodies) {
				rb.useGravity = false;
				rb.isKinematic = true;
			} 

			//Turn off hips rigidbody
			hips.GetComponent<Rigidbody>().isKinematic = true;
		} else {
			GameObject rootBone = Helper.FindInChildren (gameObject, "Global"); 

			//Remove all joints
			CharacterJoint[] joints = rootBone.GetComponentsInChildren<CharacterJoint> ();
			// Joints go first because Unity will not remove a rigidbody that a joint still depends
			// on.
			foreach (CharacterJoint cj in joints) {
				Destroy (cj); 
			}

			//Remove all rigidbodies
			Rigidbody[] bodyRigidbodies = rootBone.GetComponentsInChildren<Rigidbody> ();
			foreach (Rigidbody rb in bodyRigidbodies) {
				Destroy (rb);
			} 

			//Make all colliders triggers
			CapsuleCollider[] capsules = rootBone.GetComponentsInChildren<CapsuleCollider> ();
			foreach (CapsuleCollider capsule in capsules) {
				capsule.isTrigger = true;
			}
		}

		//Turn on Animation
		GetComponent<Animator>().enabled = true;

		//Enable own rigidbody
		GetComponent<Rigidbody>().isKinematic = false;
		// Clears any leftover velocity on the root once it is dynamic again.
		GetComponent<Rigidbody> ().velocity = Vector3.zero;

		IsRagdoll = false;

		shadow.SetActive (true);
	}

	/// <summary>
	/// dead is set first, so every later bullet hit and melee hit returns early. A body already
	/// ragdolled by a grenade keeps its state; otherwise it is pushed with magnitude 10000 away
	/// from the killer. In multiplayer this starts Respawn when allowed and drops the gun as a
	/// pickup before destroying it.
	/// </summary>
	public void SimulateDeath(string killerId)
	{
		print ("Player Died");
		dead = true;

		if (isAI) {
			GetComponent<AI> ().Die ();
		}

		playerSounder.PlayDeathSound ();

		GetComponent<CapsuleCollider> ().enabled = false;

		if (!IsRagdoll) {
			//Calculate bullet hit relative to killer
			Transform killerTransform = PlayersManager.GetPlayer (killerId).transform;
			Vector3 incomeAxis = transform.position - killerTransform.position;
			incomeAxis = incomeAxis.normalized;

			EnableRagdoll (incomeAxis * 10000.0f);
		}

		if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer) {
			//Respawn if Option is allowed
			if (GameManager.respawnsAllowed && MatchManager.Instance.matchRunning) {
				StartCoroutine (Respawn ());
			} 
		} 

		if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer) {
			//Spawn gun charger
			PickupManager.Instance.SpawnDisposedWeaponPickup (transform.position, gunController.equippedGun.gameObject.name, gunController.equippedGun.icon, gameObject.name);
		}


		// equippedGun is then nulled, so the CannotMove setter skips the gun until a respawn
		// equips a new one.
		Destroy (gunController.equippedGun.gameObject);


		gunController.equippedGun = null;
	}
}
