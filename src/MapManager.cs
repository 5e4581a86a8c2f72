using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One per play scene: hands the map's spawn points and music to GameManager and shows bullet
/// impacts on its walls.
/// </summary>
public class MapManager : MonoBehaviour {
	// A destroyed previous map's instance compares equal to null, so the new map takes over.
	public static MapManager Instance;

	public Transform singlePlayerSpawnPoint;
	public Transform[] spawnPoints;
	public AudioClip[] mapBGMs;
	public string environmentImpactPrefabName = "Environment_BulletImpact";

	void Awake()
	{
		if (Instance == null) {
			Instance = this;
		}
	}

	void Start()
	{
		GameManager.Instance.OnMapLoaded (SceneManager.GetActiveScene ().name, spawnPoints, mapBGMs);
	}

	public void ShowBulletHitEnvironment(Vector3 point, Quaternion rotation)
	{
		if (SettingsManager.Instance.EnvironmentImpactParticles) {
			GameObject impact = ObjectPool.Instance.GetObjectForType (environmentImpactPrefabName, false);
			impact.transform.position = point;
			impact.transform.rotation = rotation;
		}
	}
}
