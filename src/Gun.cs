/*
 * Holds a weapon's stats, sounds and helper transforms, and spawns its bullets and shells from the
 * object pool. OneShot first alerts nearby AI, then fires bullets set up with damage, collision
 * mask, range and owner. FakeShot fires bullets that have collision checks turned off. Both then
 * share the same spread, shoot animation, randomized gunshot sound and shell ejection. player must
 * be assigned, since Update, bullet setup and animation all read it.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(Light))]
public class Gun : MonoBehaviour {

    public enum GunType { HANDGUN, ASSAULTRIFLE, SHOTGUN, SMG, SNIPER, MACHINEGUN };
    public enum GunAnimType { PISTOL, ASSAULTRIFLE, SHOTGUN };

    public string displayName;
    public Sprite icon;
    public ObscuredInt cost;
    public string taareef;

    [Header("Sound Alert")]
    public LayerMask alertLayerMask;

    [Header("Properties")]
    public GunAnimType gunAnimType;
    public GunType gunType;
    public string bulletPrefabName = "Bullet";
    public string shellPrefabName = "Shell";
    public float soundDistance = 10.0f;
    public float range = 100f;
    /// <summary>
    /// getRPM derives the fire rate from this value: 100 ms gives 600 rounds per minute.
    /// </summary>
    public int msBetweenShots = 100;
    public int speed = 35;
    public int perBulletDamage;
    public float reloadTime = 2.0f;
    public bool ejectShells = true;
    public bool hasLazer = true;
    /// <summary>
    /// When set, each frame copies the player's rotation onto the gun, so it points where the body
    /// faces.
    /// </summary>
    public bool KeepStraight = true;

    public int bulletsPerMag;
    public int magAmmo;

    [Header("Sound")]
    public AudioClip singleShot;
    public AudioClip reloading;
    public AudioClip clipEmpty;
    public float maxVolume = 0.3f;
    public float minVolume = 0.6f;

    [Header("Helpers")]
    public Transform leftHandPosition;
    public Transform rightHandPosition;

    public Transform shellEjectPosition;
    public Transform bulletSpawnPosition;
    public AudioSource audioSource;
    public ParticleSystem muzzleFlash;

    public Lazer lazer;

    private Animation lightFlickerAnimation;

    public Player player;

    public LayerMask collissionMask;

    private void OnEnable() {
        lightFlickerAnimation = GetComponent<Animation>();
        lazer = GetComponentInChildren<Lazer>();
    }

    private void Update() {
        if(KeepStraight) {
            transform.rotation = player.transform.rotation;
        }
    }

    private void OnDrawGizmosSelected() {}

    /// <summary>
    /// Only colliders on alertLayerMask are found, and of those only ones tagged AI react.
    /// </summary>
    public void AlertSurroundings() {
        Collider[] cols = Physics.OverlapSphere(transform.position, soundDistance, alertLayerMask);
        if(cols != null) {
            for(int i = 0; i < cols.Length; i++) {
                if(cols[i].tag == GameManager.TAG_AI) {
                    cols[i].GetComponent<AI>().HearSound(transform.position);
                }
            }
        }
    }

    public void FakeShot() {
        // A shotgun fires four bullets yawed 15, 5, −5 and −15 degrees about the vertical axis,
        // which spaces them 10 degrees apart. OneShot uses the same pattern.
        if(gunType == GunType.SHOTGUN) {
            FireFakeBullet(15f);
            FireFakeBullet(5f);
            FireFakeBullet(-5f);
            FireFakeBullet(-15f);
        } else {
            FireFakeBullet(0);
        }

        TriggerAnimations();
        PlayGunshotSound();
        if(ejectShells) {
            EjectShell();
        }
    }

    public void OneShot(){
        AlertSurroundings();

        if(gunType == GunType.SHOTGUN) {
            FireBullet(15f);
            FireBullet(5f);
            FireBullet(-5f);
            FireBullet(-15f);
        } else {
            FireBullet(0);
        }

        TriggerAnimations();
        PlayGunshotSound();
        if(ejectShells) {
            EjectShell();
        }
    }



    public void PlayReloadingSound() {
        SanUtils.PlaySound(reloading, audioSource);
    }

    public void PlayClipEmptySound() {
        SanUtils.PlaySoundIfNotPlaying(clipEmpty, audioSource);
    }

    /// <summary>
    /// 60000 divided by the gap between shots, rounded up. 100 ms gives 600, and 70 ms gives
    /// 857.14, which rounds up to 858.
    /// </summary>
    public int getRPM() {
        float rounds_per_minute = 60000.0f / msBetweenShots;
        return Mathf.CeilToInt(rounds_per_minute);
    }


    private void FireFakeBullet(float angle) {
        GameObject bulletGO = ObjectPool.Instance.GetObjectForType(bulletPrefabName, false);
        bulletGO.transform.position = bulletSpawnPosition.position;

        // Bullets take the player's rotation rather than the gun's, then get the spread yaw.
        bulletGO.transform.rotation = player.transform.rotation;
        bulletGO.transform.Rotate(Vector3.up, angle);

        Bullet bullet = bulletGO.GetComponent<Bullet>();
        bullet.gunTransform = transform;
        bullet.speed = speed;
        bullet.checkCollissions = false;
    }

    private void FireBullet(float angle) {
        GameObject bulletGO = ObjectPool.Instance.GetObjectForType(bulletPrefabName, false);
        bulletGO.transform.position = bulletSpawnPosition.position;

        bulletGO.transform.rotation = player.transform.rotation;
        bulletGO.transform.Rotate(Vector3.up, angle);

        Bullet bullet = bulletGO.GetComponent<Bullet>();
        bullet.gunTransform = transform;
        bullet.damage = perBulletDamage;
        bullet.collissionMask = collissionMask;
        // Whether the bullet checks collisions comes from the player. fromAI and MyPlayerGOName
        // record who fired it.
        bullet.checkCollissions = player.bulletCollission;
        bullet.fromAI = player.isAI;
        bullet.MyPlayerGOName = player.gameObject.name;
        bullet.speed = speed;
        bullet.range = range;
    }

    private void TriggerAnimations() {
        player.playerAnimator.PlayShootAnim();

        lightFlickerAnimation.Play();
        muzzleFlash.Play();
    }

    private void EjectShell() {
        GameObject shell = ObjectPool.Instance.GetObjectForType(shellPrefabName, false);
        shell.transform.position = shellEjectPosition.position;
        shell.transform.rotation = shellEjectPosition.rotation;
    }

    private void PlayGunshotSound() {
        // Each shot gets a random pitch between 0.8 and 1.2. With the default fields the volume
        // falls between 0.3 and 0.6, because Random.Range accepts its bounds in either order.
        audioSource.pitch = Random.Range(0.8f, 1.2f);
        audioSource.volume = Random.Range(minVolume, maxVolume);
        SanUtils.PlaySound(singleShot, audioSource);
    }

}
