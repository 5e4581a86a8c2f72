// Stand-in for the Unity player around the scripts: the host's side of the engine (scene registry, prefabs, the frame loop, device input).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class UnityHost
    {
        static string prefsPath;

        public static void RegisterScene(string name, Action build)
        {
            Runtime.scenes[name] = build;
        }

        public static GameObject CreatePrefab(string name, Action<GameObject> build)
        {
            Runtime.assetDepth++;
            try
            {
                var root = new GameObject(name);
                build?.Invoke(root);
                return root;
            }
            finally { Runtime.assetDepth--; }
        }

        public static void Frame(float deltaTime) => Runtime.Frame(deltaTime);

        public static string PrefsPath { get => prefsPath; set { prefsPath = value; PlayerPrefs.Drop(); } }
        public static bool QuitRequested { get; internal set; }

        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        public static void PressButton(string name) => Input.buttonsNext.Add(name);
        public static void PressKey(KeyCode key) => Input.keysNext.Add(key);

        public static IEnumerable<GameObject> SceneRoots => Runtime.objects.Where(g => !g.destroyed && ReferenceEquals(g.transform.m_Parent, null)).ToList();

        public static void Reset()
        {
            Runtime.Reset();
            QuitRequested = false;
            Social.Active = null;
            AudioListener.volume = 1;
            Random.Reseed();
            PlayerPrefs.Drop();
        }
    }
}
