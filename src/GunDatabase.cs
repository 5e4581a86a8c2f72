/*
 * Catalogues the inspector-assigned guns: in Start it builds a name-to-cost table and sorts each
 * gun into a list by its type, and it loads the names of purchased items from save data. Cost
 * lookups decide ownership: anything costing 0 counts as purchased, otherwise the name must be in
 * the purchased list. Throwables use fixed costs and icons chosen by type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GunDatabase : MonoBehaviour {

    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged but are not destroyed.
    /// </summary>
    public static GunDatabase Instance;
	public Gun[] allGuns;

    public Sprite grenadeIcon;
    public Sprite c4Icon;

    public int grenadeCost;
    public int c4Cost;

    [Header("Some Special Guns Used Explicitly")]
    public Gun biggestShotgun;

    /// <summary>
    /// Filled in Start, so cost lookups before Start find nothing and return 0.
    /// </summary>
    public Dictionary<string, int> cost = new Dictionary<string, int>();
    /// <summary>
    /// Holds gun names and throwable type names together, reloaded from the "weapons2" save entry.
    /// </summary>
    public List<string> purchasedGuns = new List<string>();

    public List<Gun> Handguns = new List<Gun>();
    public List<Gun> AssaultRifles = new List<Gun>();
    public List<Gun> SMGs = new List<Gun>();
    public List<Gun> MachineGuns = new List<Gun>();
    public List<Gun> Snipers = new List<Gun>();
    public List<Gun> Shotguns = new List<Gun>();

    void Start ()
    {
        purchasedGuns = Saver.GetList("weapons2");

        foreach(Gun gun in allGuns)
        {
            // A repeated name is logged and skipped, so the first gun with that name sets its cost
            // and is the only one sorted into a type list.
            if (cost.ContainsKey(gun.name))
            {
                Debug.LogError("GunDatabase : Duplicate " + gun.name + " in allGuns array.");
            }
            else
            {
                cost.Add(gun.name, (int)gun.cost);

                switch (gun.gunType)
                {
                    case Gun.GunType.HANDGUN:
                        Handguns.Add(gun);
                        break;
                    case Gun.GunType.ASSAULTRIFLE:
                        AssaultRifles.Add(gun);
                        break;
                    case Gun.GunType.SMG:
                        SMGs.Add(gun);
                        break;
                    case Gun.GunType.MACHINEGUN:
                        MachineGuns.Add(gun);
                        break;
                    case Gun.GunType.SNIPER:
                        Snipers.Add(gun);
                        break;
                    case Gun.GunType.SHOTGUN:
                        Shotguns.Add(gun);
                        break;
                    default:
                        break;
                }
            }
        }
	}

    /// <summary>
    /// Reloads the purchased list so items saved since Start are seen.
    /// </summary>
    public void Refresh()
    {
        purchasedGuns = Saver.GetList("weapons2");
    }

    public string GetThrowableDescription (ThrowableController.ThrowableType type)
    {
        switch (type)
        {
            case ThrowableController.ThrowableType.Grenade:
                return "Plain old explosive. Still killin it!";

            case ThrowableController.ThrowableType.C4:
                return "Comes with a remote. Remote has batteries inside.";

            case ThrowableController.ThrowableType.Molotov:
                return "Have a break. Have a molotov.";
                
            default:
                return "Like it's nothing cuz it's nothing.";
        }
    }

    /// <summary>
    /// Unknown names are logged and cost 0, which isPurchased then counts as owned.
    /// </summary>
    public int GetCost(string gunName)
    {
        if (cost.ContainsKey(gunName))
        {
            return cost[gunName];
        }
        else
        {
            Debug.LogError("GunDatabase : You are asking for cost of a gun which does not exist in the database.");
            return 0;
        }
    }

    public int GetCost(ThrowableController.ThrowableType throwableType)
    {
        switch (throwableType)
        {
            case ThrowableController.ThrowableType.Grenade:
                return grenadeCost;

            case ThrowableController.ThrowableType.C4:
                return c4Cost;

            case ThrowableController.ThrowableType.Molotov:
                return 0;

            default:
                return 0;
        }
    }

    /// <summary>
    /// Example: a gun costing 0 is owned at once; a gun costing 500 is owned only if its name is in
    /// purchasedGuns.
    /// </summary>
    public bool isPurchased (string gunName)
    {
        if (GetCost(gunName) == 0)
        {
            return true;
        }

        if (purchasedGuns.Contains(gunName))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool isPurchased(ThrowableController.ThrowableType throwableType)
    {
        if (GetCost(throwableType) == 0)
        {
            return true;
        }

        // Throwables are stored by their enum name, e.g. C4 looks for "C4".
        if (purchasedGuns.Contains(throwableType.ToString()))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void Awake (){
		if(Instance == null){
			Instance = this;
		}
	}	

	/// <summary>
	/// Linear search by name; returns null when no gun matches.
	/// </summary>
	public Gun GetGun(string gunName) {
	
		foreach(Gun gun in allGuns) {
			if(gun.name == gunName){
				return gun;
			}
		}

		return null;
	}

    public Sprite GetGunIcon(string gunName)
    {
        foreach (Gun gun in allGuns)
        {
            if (gun.name == gunName)
            {
                return gun.icon;
            }
        }

        return null;
    }

    /// <summary>
    /// Molotov and any unlisted type reuse the grenade icon.
    /// </summary>
    public Sprite GetThrowableIcon(ThrowableController.ThrowableType throwable)
    {
        switch (throwable)
        {
            case ThrowableController.ThrowableType.Grenade:
                return grenadeIcon;

            case ThrowableController.ThrowableType.C4:
                return c4Icon;

            case ThrowableController.ThrowableType.Molotov:
                return grenadeIcon;

            default:
                return grenadeIcon;
        }
    }

}
