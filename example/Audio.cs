// The audio part of the world, as Unity loads it with the scene: the Fabric components and the object that hears the game.
using System.Linq;
using Fabric;
using SolneDex.Bubble.Audio;
using UnityEngine;

namespace Example
{
    public static class Audio
    {
        /// <summary>Registers the music switch and the two sound-effect groups, and makes the main listener and the audio manager (kept across scenes).</summary>
        public static void Register()
        {
            FabricManager.Register(new SwitchComponent("Audio_Music", new Fabric.Component(AudioManager.MusicTypeToName(MusicType.Level)),
                new Fabric.Component(AudioManager.MusicTypeToName(MusicType.GamePlay))) { EventName = "Music" });
            FabricManager.Register(Group("Audio_PlaySceneSfx", SfxSoundType.Sfx_BlackHole_Absorb, SfxSoundType.Sfx_Bubble_Hit, SfxSoundType.Sfx_DragonFly_Bounce_1,
                SfxSoundType.Sfx_DragonFly_Bounce_2, SfxSoundType.Sfx_DragonFly_Bounce_3, SfxSoundType.Sfx_Magic_Bottle));
            FabricManager.Register(Group("Audio_DialogSfx", SfxSoundType.Sfx_Game_Win, SfxSoundType.Sfx_Generic_Button_1, SfxSoundType.Sfx_Generic_Button_2,
                SfxSoundType.Sfx_Show_Dialog, SfxSoundType.Sfx_Win_Star_Down));
            Object.DontDestroyOnLoad(new GameObject("MainAudioListener", typeof(MainAudioListener)));
            Object.DontDestroyOnLoad(new GameObject("AudioManager", typeof(AudioManager)));
        }

        private static GroupComponent Group(string name, params SfxSoundType[] sounds)
        {
            return new GroupComponent(name, sounds.Select(s => new Fabric.Component(s.ToString()) { EventName = s.ToString() }).ToArray());
        }
    }
}
