// The game's prefabs, as the project's prefab files would hold them (blank art and sounds).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Build;

public static class Prefabs
{
	/// <summary>
	/// Unity's built-in Ignore Raycast layer, used for triggers that shots and sight rays should
	/// pass through.
	/// </summary>
	public const int IgnoreRaycast = 2;
	/// <summary>
	/// One bit per layer: layer n contributes 1 &lt;&lt; n, so a shot or AI sight ray can hit the
	/// environment, both teams and the local player.
	/// </summary>
	public static readonly LayerMask ShotMask = (1 << GameManager.LAYER_Environment) | (1 << GameManager.LAYER_TeamHome) | (1 << GameManager.LAYER_TeamAway) | (1 << GameManager.LAYER_LocalPlayer);

	/// <summary>
	/// Filled by BuildAll and read by Scenes when the menu and maps are built.
	/// </summary>
	public static GameObject Player, AISoldier, GunsListItem, ClothesListItem, ChatListItem, KillTrackerListItem, ScoresListItem;
	/// <summary>
	/// These lists are cleared at the start of BuildAll, so booting again does not add each prefab
	/// twice.
	/// </summary>
	public static readonly List<Gun> Guns = new List<Gun>();
	public static readonly List<GameObject> Pooled = new List<GameObject>();
	public static readonly List<GameObject> Pickups = new List<GameObject>();

	public static void BuildAll()
	{
		Guns.Clear();
		Pooled.Clear();
		Pickups.Clear();
		//        name        kind                      anim                      cost  dmg  ms   speed range reload mag spare
		AddGun("P250", Gun.GunType.HANDGUN, Gun.GunAnimType.PISTOL, 0, 2, 300, 40, 60, 1.5f, 12, 48);
		// The columns map, in order, to cost, perBulletDamage, msBetweenShots, speed, range,
		// reloadTime, bulletsPerMag and magAmmo. The reload time also sets the length of the
		// reload clip: 2 s gives 2000 samples.
		AddGun("Deagle", Gun.GunType.HANDGUN, Gun.GunAnimType.PISTOL, 100, 4, 450, 45, 70, 2f, 7, 28);
		AddGun("Galil-AR", Gun.GunType.ASSAULTRIFLE, Gun.GunAnimType.ASSAULTRIFLE, 0, 2, 110, 45, 90, 2.5f, 35, 105);
		AddGun("AK-47", Gun.GunType.ASSAULTRIFLE, Gun.GunAnimType.ASSAULTRIFLE, 1500, 3, 100, 45, 100, 2.5f, 30, 90);
		AddGun("MP5", Gun.GunType.SMG, Gun.GunAnimType.ASSAULTRIFLE, 900, 2, 75, 40, 60, 2f, 30, 120);
		AddGun("M249", Gun.GunType.MACHINEGUN, Gun.GunAnimType.ASSAULTRIFLE, 3000, 2, 80, 45, 100, 4f, 100, 200);
		AddGun("AWP", Gun.GunType.SNIPER, Gun.GunAnimType.ASSAULTRIFLE, 4000, 10, 1400, 80, 200, 3.5f, 5, 20);
		AddGun("Nova", Gun.GunType.SHOTGUN, Gun.GunAnimType.SHOTGUN, 1200, 3, 900, 35, 30, 3f, 8, 32);
		AddGun("XM1014", Gun.GunType.SHOTGUN, Gun.GunAnimType.SHOTGUN, 2500, 3, 300, 35, 35, 3f, 7, 28);

		// Pooled collects, in order: bullet, shell, impacts, explosion, grenade, C4, pickups,
		// disposed pickup, guns and the list items. Scenes hands a copy of it to the ObjectPool.
		Pooled.Add(CreatePrefab("Bullet", go =>
		{
			Bullet b = go.AddComponent<Bullet>();
			b.collissionMaskEnvironment = 1 << GameManager.LAYER_Environment;
			b.destroyTime = 3;
		}));
		Pooled.Add(CreatePrefab("Shell", go =>
		{
			// A 0.01 kg body with rotation frozen by Body.
			go.AddComponent<Shell>().rb = Body(go, 0.01f);
			go.GetComponent<Shell>().forceMin = 0.5f;
			go.GetComponent<Shell>().forceMax = 1f;
		}));
		foreach (string impact in new[] { "Flesh_BulletImpact", "Environment_BulletImpact" })
			Pooled.Add(CreatePrefab(impact, go =>
			{
				go.AddComponent<ParticleSystem>();
				go.AddComponent<MeshRenderer>().material = BlankMaterial;
				go.AddComponent<FadeObjectAfterTime>().fadeAfterThisTimeInSeconds = 1;
				go.GetComponent<FadeObjectAfterTime>().fadingTimeAdditionalInSeconds = 1;
			}));
		Pooled.Add(CreatePrefab("Explosion", go => { go.AddComponent<AudioSource>(); go.AddComponent<ParticleSystem>(); }));
		Pooled.Add(CreatePrefab("Grenade", go =>
		{
			go.AddComponent<GrenadeExplode>().explosionSound = Clip("explosion");
			Body(go, 0.5f).drag = 1;
			// The sphere takes x as its radius, so the grenade collider has a radius of 0.1.
			Box<SphereCollider>(go, new Vector3(0.1f, 0, 0));
		}));
		Pooled.Add(CreatePrefab("C4", go =>
		{
			go.AddComponent<C4Explode>().explosionSound = Clip("explosion");
			Body(go, 0.5f);
			Box<BoxCollider>(go, new Vector3(0.3f, 0.1f, 0.2f));
		}));
		Pickups.Add(Pickup("HealthPickup", PickupManager.pickupType.HEALTH, null));
		Pickups.Add(Pickup("AmmoPickup", PickupManager.pickupType.AMMO, null));
		// Only the weapon pickup carries a gun prefab; Find needs the XM1014 already added by
		// AddGun above.
		Pickups.Add(Pickup("WeaponPickup", PickupManager.pickupType.WEAPON, Guns.Find(g => g.name == "XM1014").gameObject));
		// Pickups go into both lists: PickupManager gets Pickups, and the pool gets them too.
		Pooled.AddRange(Pickups);
		Pooled.Add(CreatePrefab("disposedPickup", go =>
		{
			go.AddComponent<DisposedPickup>().gunModel = Obj("GunModel", go.transform, new Vector3(0, 0.5f, 0)).transform;
			go.layer = IgnoreRaycast;
			// A 1.5 × 2 × 1.5 trigger centred 1 up, so its bottom sits at the pivot on the ground.
			Box<BoxCollider>(go, new Vector3(1.5f, 2, 1.5f), true, new Vector3(0, 1, 0));
		}));
		foreach (Gun gun in Guns)
			Pooled.Add(gun.gameObject);

		// List items made by UiPrefab get their null UI fields filled with child elements.
		// GunsListItem and ClothesListItem are not pooled; WeaponSelector and CharacterCustomizer
		// hold them.
		Pooled.Add(ChatListItem = UiPrefab<ChatListItem>("ChatListItem"));
		Pooled.Add(KillTrackerListItem = UiPrefab<KillTrackerListItem>("KillTrackerListItem"));
		Pooled.Add(ScoresListItem = UiPrefab<ScoresListItem>("ScoresListItem"));
		GunsListItem = CreatePrefab("GunsListItem", go =>
		{
			go.AddComponent<RectTransform>();
			go.AddComponent<Button>();
			Label(go.transform, "Text");
			// A hidden child with an image and an "(owned)" label.
			GameObject checkmark = Ui("checkmark", go.transform, false);
			checkmark.AddComponent<Image>();
			Label(checkmark.transform, "Owned", "(owned)");
		});
		ClothesListItem = CreatePrefab("ClothesListItem", go =>
		{
			go.AddComponent<RectTransform>();
			go.AddComponent<Button>();
			Label(go.transform, "Text");
		});

		// The soldiers come last because Soldier looks up the P250 in Guns.
		Player = CreatePrefab("Player", go => Soldier(go, false));
		AISoldier = CreatePrefab("AISoldier", go => Soldier(go, true));
	}

	static GameObject CreatePrefab(string name, System.Action<GameObject> build)
	{
		// Every prefab's builder runs first, then FillAll without UI children. Strings, arrays,
		// events and serializable objects are filled, while null object references stay null.
		return UnityHost.CreatePrefab(name, go => { build(go); FillAll(go); });
	}

	static GameObject UiPrefab<T>(string name) where T : MonoBehaviour
	{
		return UnityHost.CreatePrefab(name, go =>
		{
			go.AddComponent<RectTransform>();
			// Only the component is added; Fill with ui set creates its UI parts as children named
			// after its fields.
			Fill(go.AddComponent<T>(), true);
		});
	}

	static void AddGun(string name, Gun.GunType type, Gun.GunAnimType anim, int cost, int damage, int msBetweenShots,
		int speed, float range, float reload, int bulletsPerMag, int magAmmo)
	{
		GameObject prefab = CreatePrefab(name, go =>
		{
			go.AddComponent<AudioSource>();
			Gun gun = go.AddComponent<Gun>();
			gun.displayName = name;
			gun.icon = BlankSprite;
			gun.cost = cost;
			gun.taareef = "The " + name + ".";
			gun.gunType = type;
			gun.gunAnimType = anim;
			gun.perBulletDamage = damage;
			gun.msBetweenShots = msBetweenShots;
			gun.speed = speed;
			gun.range = range;
			gun.reloadTime = reload;
			gun.bulletsPerMag = bulletsPerMag;
			gun.magAmmo = magAmmo;
			gun.soundDistance = 25;
			// Only the TeamAway layer is in the gun's alert mask.
			gun.alertLayerMask = 1 << GameManager.LAYER_TeamAway;
			gun.collissionMask = ShotMask;
			gun.singleShot = Clip("shot", 0.2f);
			// The reload clip lasts exactly the reload time.
			gun.reloading = Clip("reload", reload);
			gun.clipEmpty = Clip("empty", 0.2f);
			gun.audioSource = go.GetComponent<AudioSource>();
			// The muzzle, bullet spawn and laser all sit 0.7 forward of the gun's pivot.
			gun.muzzleFlash = Obj("Muzzle", go.transform, new Vector3(0, 0, 0.7f)).AddComponent<ParticleSystem>();
			gun.leftHandPosition = Obj("LeftHandIK", go.transform, new Vector3(0, -0.05f, 0.35f)).transform;
			gun.rightHandPosition = Obj("RightHandIK", go.transform).transform;
			gun.shellEjectPosition = Obj("ShellEject", go.transform, new Vector3(0.05f, 0.05f, 0.2f)).transform;
			gun.bulletSpawnPosition = Obj("BulletSpawn", go.transform, new Vector3(0, 0, 0.7f)).transform;
			GameObject lazerGO = Obj("Lazer", go.transform, new Vector3(0, 0, 0.7f));
			lazerGO.AddComponent<LineRenderer>().material = BlankMaterial;
			Lazer lazer = lazerGO.AddComponent<Lazer>();
			lazer.raycaster = lazerGO.AddComponent<PerFrameRaycaster>();
			lazer.pointer = Obj("Pointer", lazerGO.transform);
			lazer.pointer.AddComponent<MeshRenderer>().material = BlankMaterial;
			// On the Ignore Raycast layer, 0.35 forward, which is half of the 0.7 barrel.
			GameObject collision = Obj("Collision", go.transform, new Vector3(0, 0, 0.35f), "Untagged", IgnoreRaycast);
			CapsuleCollider capsule = Box<CapsuleCollider>(collision, new Vector3(0.05f, 0.7f, 0), true);
			// Box laid the capsule along Y; 2 turns it along Z, so the 0.7-long, 0.05-radius
			// trigger runs down the barrel.
			capsule.direction = 2;
			collision.AddComponent<GunCollissionHandler>();
		});
		// Each gun prefab's Gun component is kept in the order the guns were added.
		Guns.Add(prefab.GetComponent<Gun>());
	}

	static GameObject Pickup(string name, PickupManager.pickupType type, GameObject gun)
	{
		return CreatePrefab(name, go =>
		{
			go.layer = IgnoreRaycast;
			PickUp p = go.AddComponent<PickUp>();
			p.type = type;
			p.prefab = gun;
			Box<BoxCollider>(go, new Vector3(1.5f, 2, 1.5f), true, new Vector3(0, 1, 0));
			// The renderer carries the blank material, with no mesh.
			go.AddComponent<MeshRenderer>().material = BlankMaterial;
		});
	}

	/// <summary>
	/// The player and the AI soldier share one rig: a Player with all its parts, pivot at the feet.
	/// </summary>
	static void Soldier(GameObject go, bool ai)
	{
		// Both the tag and the layer are chosen by the ai flag: the AI is on TeamAway and the
		// player on TeamHome.
		go.tag = ai ? GameManager.TAG_AI : GameManager.TAG_PLAYER;
		go.layer = ai ? GameManager.LAYER_TeamAway : GameManager.LAYER_TeamHome;
		Body(go, 70);
		// Radius 0.5, height 2.8, centred 1.4 up, so the capsule's bottom is at 1.4 − 1.4 = 0, the
		// feet pivot.
		Box<CapsuleCollider>(go, new Vector3(0.5f, 2.8f, 0), false, new Vector3(0, 1.4f, 0));
		go.AddComponent<Animator>();
		go.AddComponent<AudioSource>();
		Player player = go.AddComponent<Player>();
		player.shadow = Obj("Shadow", go.transform);
		player.oppositeTeamIndicator = Obj("OppositeTeamIndicator", go.transform);
		// The indicator starts hidden.
		player.oppositeTeamIndicator.SetActive(false);
		player.cameraTarget = Obj("CameraTarget", go.transform, new Vector3(0, 1, 0)).transform;
		go.AddComponent<PlayerMover>();
		go.AddComponent<PlayerInput>();
		go.AddComponent<PlayerAnimator>();
		GunController gunController = go.AddComponent<GunController>();
		ThrowableController throwable = go.AddComponent<ThrowableController>();
		throwable.grenadeThrowPosition = Obj("GrenadeThrowPosition", go.transform, new Vector3(0.3f, 2, 0.7f)).transform;
		go.AddComponent<MeleeController>();
		// At chest height 1.4 and 1 forward, with a 0.7-radius trigger sphere dealing 4 damage. It
		// is created inactive.
		GameObject melee = Obj("Melee", go.transform, new Vector3(0, 1.4f, 1f), "Untagged", IgnoreRaycast);
		Box<SphereCollider>(melee, new Vector3(0.7f, 0, 0), true);
		melee.AddComponent<MeleeColliderHandler>().damage = 4;
		melee.SetActive(false);
		PlayerSounder sounder = go.AddComponent<PlayerSounder>();
		sounder.receiveBulletSound = Clip("hit");
		sounder.grenadeReceiveSound = Clip("blast");
		sounder.meleeReceiveSound = Clip("punch");
		sounder.deathSound = Clip("death");
		sounder.grenadeThrowSound = Clip("throw");
		go.AddComponent<PlayerSyncTransform>();
		GameObject steps = Obj("Footsteps", go.transform);
		steps.AddComponent<AudioSource>();
		VelocityBasedAudio footsteps = steps.AddComponent<VelocityBasedAudio>();
		footsteps.repeatStyle = RepeatingAudioStyle.VelocityDependent;
		// Two step clips, "step0" and "step1".
		footsteps.audioClips = Clips("step", 2);

		// The player rig stops here: a WeaponHolder with a WeaponPoint child. It gets no
		// NavMeshAgent, AI, ragdoll, speech bubble or random looks.
		if (!ai)
		{
			GameObject holder = Obj("WeaponHolder", go.transform, new Vector3(0.3f, 1.3f, 0.3f));
			Obj("WeaponPoint", holder.transform);
			gunController.weaponPosition = holder.transform;
			return;
		}

		player.speed = 4;
		gunController.weaponPosition = Obj("WeaponPosition", go.transform, new Vector3(0.25f, 1.4f, 0.3f)).transform;
		// The AI rig carries its ragdoll ready-made under "Bip001 Pelvis", switched off while alive: two
		// jointed bodies that share the 80 kg of a whole ragdoll (as Ragdo builds for the player).
		GameObject pelvis = Obj("Bip001 Pelvis", go.transform, new Vector3(0, 1, 0));
		// Kinematic and without gravity, so neither body moves on its own while the soldier lives.
		Rigidbody pelvisBody = Body(pelvis, 40, true, false);
		Box<BoxCollider>(pelvis, new Vector3(0.3f, 0.3f, 0.2f));
		Obj("Hips", pelvis.transform);
		GameObject spine = Obj("Bip001 Spine", pelvis.transform, new Vector3(0, 0.4f, 0));
		Body(spine, 40, true, false);
		Box<BoxCollider>(spine, new Vector3(0.35f, 0.4f, 0.2f));
		// The joint ties the spine to the pelvis body.
		spine.AddComponent<CharacterJoint>().connectedBody = pelvisBody;

		NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
		agent.speed = 3;
		agent.stoppingDistance = 0.5f;
		AI brain = go.AddComponent<AI>();
		// Every AI soldier starts with the P250 prefab's Gun.
		brain.gun = Guns.Find(g => g.name == "P250");
		brain.AISightLayerMask = ShotMask;
		brain.walkSpeed = 2;
		brain.runSpeed = 4;
		brain.patrolSpeed = 2;
		brain.meleeDistanceThreshold = 4;
		brain.headTransform = Obj("Head", go.transform, new Vector3(0, 1.7f, 0)).transform;
		GameObject bubble = Obj("SpeechBubble", go.transform, new Vector3(0, 2.3f, 0));
		bubble.AddComponent<CameraFacingBillboard>();
		SpeechBubble speech = bubble.AddComponent<SpeechBubble>();
		speech.Container = Ui("Container", bubble.transform, false).AddComponent<CanvasGroup>();
		foreach (string mode in new[] { "Confused", "Alert", "Shoot", "LookingFor" })
			typeof(SpeechBubble).GetField(mode).SetValue(speech, Ui(mode, speech.Container.transform, false));
		brain.speechBubble = speech;
		AIRandomMaterial looks = go.AddComponent<AIRandomMaterial>();
		looks.renderer = Obj("Body", go.transform).AddComponent<SkinnedMeshRenderer>();
		looks.headMaterial = BlankMaterial;
		// Three separate copies for body and for legs, so changing one soldier's material leaves
		// the shared blank material untouched.
		looks.bodyMaterials = new[] { new Material(BlankMaterial), new Material(BlankMaterial), new Material(BlankMaterial) };
		looks.legMaterials = new[] { new Material(BlankMaterial), new Material(BlankMaterial), new Material(BlankMaterial) };
	}
}
