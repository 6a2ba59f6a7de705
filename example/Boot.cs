// The start: plays Unity's part. It registers the scenes' builders and the prefabs, and loads the first scene.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Boot
    {
        /// <summary>The scenes by name, each built in code as Unity would load it.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        public const string FirstScene = "Level";

        static Boot()
        {
            Scenes["GamePlay"] = PlayScene.Build;
            Scenes["Level"] = MapScene.Build;
            Scenes["MainMenu"] = MapScene.BuildMenu;
        }

        /// <summary>Clears the world, points saved progress at dataDir, sets the phone's ad SDK answers, registers the audio, the scenes and prefabs, and loads the first scene if there is one.</summary>
        public static void Start(string dataDir, int seed = 1)
        {
            EngineHost.Clear();
            Application.persistentDataPath = dataDir;
            UnityEngine.Random.InitState(seed);
            // The phone's ad SDK has loaded its ads (a video, the native ads, the gift box); a video started reports its end a frame later.
            AndroidJavaClass.Answers.Clear();
            AndroidJavaClass.Answers["getVideoAdAvailable"] = true;
            AndroidJavaClass.Answers["getNativeLoaded"] = true;
            AndroidJavaClass.Answers["isGiftboxAdsAvailabled"] = true;
            AndroidJavaClass.Replies["playVideoAds"] = ("AdvertisementManager", "AdsVideoPlayCompletedCallback", "");
            Audio.Register();
            Popups.RegisterIcons();
            // The game's scene manager and analytics live from the start and survive every scene load.
            Object.DontDestroyOnLoad(new GameObject("SceneManager", typeof(SolneDex.UI.SceneManager)));
            Object.DontDestroyOnLoad(new GameObject("GameAnalyticsManager", typeof(SolneDex.Analytics.GameAnalyticsManager)));
            foreach (var scene in Scenes)
            {
                EngineHost.RegisterScene(scene.Key, scene.Value);
            }
            if (Scenes.ContainsKey(FirstScene))
            {
                EngineHost.LoadScene(FirstScene);
            }
        }
    }
}
