/*
 * Places, hands out and recycles pickups across networked clients. The host chooses random free
 * spawn points and curve-weighted prefabs, spawns each pickup locally and tells other clients to
 * spawn it at the same spot with the same name. Pickups are matched across clients purely by
 * GameObject name, with the name built from the spawn point name plus " Pickup". When one is
 * collected, every client pools it and grants the benefit. The host also frees that spawner and
 * spawns a replacement elsewhere. availableSpawnPts tracks which tagged points are currently free.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickupManager : MonoBehaviour
{
    /// <summary>
    /// Sent over the network by enum name, so renaming a member changes the wire format.
    /// </summary>
    public enum pickupType
    {
        HEALTH,
        AMMO,
        WEAPON
    }

    public static PickupManager Instance;

    public GameObject[] pickupPrefabs;
    public GameObject[] spawnPts;
    public string spawnPointTagName = "PickUpSpawnPoint";
    public string disposedPickupPrefabName = "disposedPickup";

    public int maxPickupsInLevel = 10;

    public AnimationCurve probabilityCurve;

    /// <summary>
    /// Spawn points with no live pickup on them. Points are removed when used and returned when
    /// their pickup is collected.
    /// </summary>
    public List<GameObject> availableSpawnPts = new List<GameObject>();

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Must be called explicitly to set up the level. Every client rebuilds the spawn point list,
    /// but only the host spawns pickups.
    /// </summary>
    public void MyStart()
    {
        spawnPts = GameObject.FindGameObjectsWithTag(spawnPointTagName);
        availableSpawnPts.Clear();

        foreach (GameObject spawnPt in spawnPts)
        {
            availableSpawnPts.Add(spawnPt);
        }

        // Caps the count to one below the number of points so at least one point stays free for
        // respawns. For example, 10 requested with 8 points gives 7. With no points the count
        // becomes -1 and nothing spawns.
        if (maxPickupsInLevel >= availableSpawnPts.Count)
        {
            maxPickupsInLevel = availableSpawnPts.Count - 1;
        }

        if (!PlayersManager.IAmHost())
            return;

        SpawnInitialPickups();
    }

    void SpawnInitialPickups()
    {
        // Each iteration takes a random free point and removes it from the list, so no two initial
        // pickups share a point.
        for (int i = 0; i < maxPickupsInLevel; i++)
        {
            GameObject spawnPt = availableSpawnPts[Random.Range(0, availableSpawnPts.Count
            )];
            Vector3 point = spawnPt.transform.position;

            availableSpawnPts.Remove(spawnPt);

            // The curve shapes which prefab indices come up more often; see
            // CurveWeighterRandomInteger.
            int prefabIndex = CurveWeighterRandomInteger(probabilityCurve, pickupPrefabs.Length - 1);

            SpawnPickupAndTellOthersToo(point,
            pickupPrefabs[prefabIndex].name, spawnPt.name + " Pickup");
        }

        Debug.Log("Spawned pickups");
    }

    /// <summary>
    /// Sends before spawning locally; both sides end up with a pickup of the same name at the same
    /// point.
    /// </summary>
    private void SpawnPickupAndTellOthersToo(Vector3 point, string prefabName, string newName)
    {
        //tell others too
        MessageManager.Instance.SendSpawnPickupMessage(point, prefabName, newName);

        //spawn
        SpawnPickup(point, prefabName, newName);
    }    

    /// <summary>
    /// Positions a pooled object and renames it so later pickup messages can find it by name with
    /// GameObject.Find.
    /// </summary>
    public void SpawnPickup(Vector3 point, string prefabName, string newName)
    {
        GameObject pickUp = ObjectPool.Instance.GetObjectForType(prefabName, false);
        pickUp.transform.position = point;
        pickUp.name = newName;
    }

    public void SpawnDisposedWeaponPickup(Vector3 point, string gunPrefabName, Sprite gunIcon,
        string diedPlayerName)
    {
        // Strips the "(Clone)" suffix Unity adds to instantiated names, giving the bare prefab
        // name.
        gunPrefabName = gunPrefabName.Replace("(Clone)", string.Empty);
        GameObject pickUp = ObjectPool.Instance.GetObjectForType(disposedPickupPrefabName, false);
        pickUp.transform.position = point;

        // Each dead player has at most one disposed pickup, named "disposed" plus the player name.
        // An older one still in the scene is destroyed before the new one takes the name.
        GameObject previouslyDisposedObject = GameObject.Find("disposed" + diedPlayerName);
        if (previouslyDisposedObject != null)
        {
            Destroy(previouslyDisposedObject);
        }
        pickUp.name = "disposed" + diedPlayerName;

        DisposedPickup disposedPickup = pickUp.GetComponent<DisposedPickup>();
        disposedPickup.Prepare(gunPrefabName, gunIcon);
    }
 
    /// <summary>
    /// Scales the curve value by max and rounds. For example, with 3 prefabs max is 2, and a curve
    /// value of 0.6 gives 1.2, which rounds to index 1. The index stays in 0..max only while the
    /// curve outputs values in 0..1.
    /// </summary>
    int CurveWeighterRandomInteger(AnimationCurve curve, int max)
    {
        return Mathf.RoundToInt(CurveWeightedRandom(curve) * max);
    }
   
    float CurveWeightedRandom(AnimationCurve curve)
    {
        return curve.Evaluate(Random.value);
    }

    GameObject spawnerGameObjectByPickupName(string name)
    {
        // Drops the last 7 characters, which is the " Pickup" suffix added at spawn. For example,
        // "PointA Pickup" becomes "PointA", the name of the spawner to free.
        string clippedName = name.Remove(name.Length - 7);
        return GameObject.Find(clippedName);
    }

    /// <summary>
    /// Runs on the host after a pickup is collected. It frees the collected pickup's spawner and
    /// spawns a replacement at another free point.
    /// </summary>
    public void PrepareNextPickup(string playerName, pickupType type,
        string objectPrefabName, string pickupPrefabName)
    {
        GameObject spawnerGameObject = spawnerGameObjectByPickupName(pickupPrefabName);

        // The new point is chosen before the freed spawner is added back, so a replacement never
        // appears at the spot just collected.
        GameObject spawnPt = availableSpawnPts[Random.Range(0, availableSpawnPts.Count
        )];
        availableSpawnPts.Add(spawnerGameObject);

        // A destroyed spawn point compares equal to null in Unity. In that case no replacement
        // spawns, but the freed spawner has already been returned.
        if (spawnPt == null)
            return;

        Vector3 point = spawnPt.transform.position;

        availableSpawnPts.Remove(spawnPt);

        int prefabIndex = CurveWeighterRandomInteger(probabilityCurve, pickupPrefabs.Length - 1);

        SpawnPickupAndTellOthersToo(point,
            pickupPrefabs[prefabIndex].name, spawnPt.name + " Pickup");
    }

    public void GiveBenefitsOfPickup(string playerName, pickupType type,
        string objectPrefabName, string pickupPrefabName)
    {
        // The pickup is found by its networked name, and its initial name is restored before
        // pooling so the pooled object is stored under its original name.
        GameObject pickup = GameObject.Find(pickupPrefabName);
        pickup.name = pickup.GetComponent<PickUp>().myInitialName;
        ObjectPool.Instance.PoolObject(pickup);

        Player player = PlayersManager.GetPlayer(playerName);
        GunController gunController = player.GetComponent<GunController>();

        print(playerName + " picked up " + pickupPrefabName + " and spawn points " + spawnPts.Length);

        switch (type)
        {
            case pickupType.HEALTH:
                player.RefillHealth();
                break;

            case pickupType.WEAPON:
                gunController.PickedUpGun(objectPrefabName);
                break;

            case pickupType.AMMO:
                gunController.RefillAmmo();
                break;
        }

        // Only the host spawns a replacement. Other clients receive it through a spawn message.
        if (PlayersManager.IAmHost())
        {
            PrepareNextPickup(playerName, type, objectPrefabName, pickupPrefabName);
        }


    }

    public void GiveBenefitsOfDisposedPickup(string playerName, string gunPrefabName,
        string pickupPrefabName)
    {
        GameObject pickup = GameObject.Find(pickupPrefabName);
        print("gonna destroy pickup " + pickupPrefabName);
        pickup.name = pickup.GetComponent<DisposedPickup>().myInitialName;
        ObjectPool.Instance.PoolObject(pickup);

        Player player = PlayersManager.GetPlayer(playerName);
        GunController gunController = player.GetComponent<GunController>();

        print(playerName + " picked up " + pickupPrefabName
            + " and spawn points " + spawnPts.Length);

        gunController.PickedUpGun(gunPrefabName);
    }

    /// <summary>
    /// The collecting client announces the pickup and then applies it locally. Other clients apply
    /// it when MessageManager receives the message.
    /// </summary>
    public void PickedUpPickup(string playerName, pickupType type,
        string objectPrefabName, string pickupPrefabName)
    {
        //send
        MessageManager.Instance.SendPickedUpPickupMessage(playerName, type,
            objectPrefabName, pickupPrefabName);

        //give to me
        GiveBenefitsOfPickup(playerName, type, objectPrefabName, pickupPrefabName);
    }
}
