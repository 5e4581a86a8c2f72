/*
 * Keeps the first instance alive across scene loads and destroys the GameObject of any later
 * duplicate.
 */
using UnityEngine;

public class UMAAssets : MonoBehaviour
{
	private static UMAAssets Instance;
    private void Awake()
    {
        if (Instance == null)
        {
			Instance = this;
			DontDestroyOnLoad(gameObject);
        }
        else
        {
			Destroy(gameObject);
			return;
        }
    }
}
