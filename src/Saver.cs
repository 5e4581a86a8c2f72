using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The one store of settings and progress, kept in ObscuredPrefs.
/// </summary>
public class Saver
{
    /// <summary>
    /// The progress that goes to and comes from the cloud. Fields missing from an older save keep
    /// these defaults.
    /// </summary>
    [Serializable]
    public class PlayerSaveData
    {
        public int xp;
        public int bgold;
        public int saveVersion;
        public List<string> weapons2 = new List<string>();
        public int grn = 20;
        public int res = 10;
    }

    public static string GetString(string key, string defaultValue)
    {
        return ObscuredPrefs.GetString(key, defaultValue);
    }

    public static void SaveString(string key, string value)
    {
        ObscuredPrefs.SetString(key, value);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return ObscuredPrefs.GetInt(key, defaultValue);
    }

    public static void SaveInt(string key, int value)
    {
        ObscuredPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        return ObscuredPrefs.GetFloat(key, defaultValue);
    }

    public static void SaveFloat(string key, float value)
    {
        ObscuredPrefs.SetFloat(key, value);
    }

    public static Color GetColor(string key, Color defaultValue)
    {
        string hex = GetString(key, string.Empty);
        return hex == string.Empty ? defaultValue : ElvaroUtils.HexToColor(hex);
    }

    public static void SaveColor(string key, Color value)
    {
        SaveString(key, ElvaroUtils.ColorToHex(value));
    }

    /// <summary>
    /// Vector3.zero when nothing was saved.
    /// </summary>
    public static Vector3 GetVector3(string key)
    {
        return new Vector3(GetFloat(key + "X", 0), GetFloat(key + "Y", 0), GetFloat(key + "Z", 0));
    }

    public static void SaveVector3(string key, Vector3 value)
    {
        SaveFloat(key + "X", value.x);
        SaveFloat(key + "Y", value.y);
        SaveFloat(key + "Z", value.z);
    }

    // Kept comma separated; gun and throwable names hold no commas.
    public static List<string> GetList(string key)
    {
        string joined = GetString(key, string.Empty);
        return joined == string.Empty ? new List<string>() : new List<string>(joined.Split(','));
    }

    public static void SaveList(string key, List<string> list)
    {
        SaveString(key, string.Join(",", list));
    }

    public static string GetJsonData()
    {
        PlayerSaveData data = new PlayerSaveData();
        data.xp = GetInt("xp", 0);
        data.bgold = GetInt("bgold", 0);
        data.saveVersion = GameManager.Instance.CompatibleSaveVersion;
        data.weapons2 = GetList("weapons2");
        data.grn = GetInt("grn", 20);
        data.res = GetInt("res", 10);
        return JsonUtility.ToJson(data);
    }

    public static void SaveFromJson(string json)
    {
        SaveFromPlayerSaveDataObject(JsonUtility.FromJson<PlayerSaveData>(json));
    }

    /// <summary>
    /// Replaces the local progress with data and marks the local store as current, so the upgrade
    /// panel does not come back.
    /// </summary>
    public static void SaveFromPlayerSaveDataObject(PlayerSaveData data)
    {
        SaveInt("xp", data.xp);
        SaveInt("bgold", data.bgold);
        SaveList("weapons2", data.weapons2);
        SaveInt("grn", data.grn);
        SaveInt("res", data.res);
        SaveInt("saveVersion", GameManager.Instance.CompatibleSaveVersion);

        GunDatabase.Instance.Refresh();
    }
}
