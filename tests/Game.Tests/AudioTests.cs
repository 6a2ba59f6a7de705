/*
 * Exercises the audio layer through the Fabric component tree and the log of events that
 * EventManager has posted. Each test first calls Started, which takes the AudioManager singleton
 * and runs one engine frame. The test then drives music, sound effects or the mute and volume
 * settings, and checks which named components are selected, playing or muted. Find looks those
 * components up by name through the Fabric manager. The last test clears the engine host and boots
 * again from the test data directory, to check which settings last across a restart.
 */
using System.Linq;
using Fabric;
using SolneDex.Bubble.Audio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AudioTests : TestWorld
    {
        /// <summary>
        /// Casts whatever the name lookup returns; a component of another type throws an
        /// InvalidCastException at the cast.
        /// </summary>
        private static T Find<T>(string name) where T : Fabric.Component
        {
            return (T)GetFabricManager.Instance().GetComponentByName(name);
        }

        /// <summary>
        /// The instance is read before the frame runs, so the manager exists when the engine first
        /// steps.
        /// </summary>
        private static AudioManager Started()
        {
            var audio = AudioManager.Instance;
            EngineHost.Frame();
            return audio;
        }

        [Fact]
        public void MusicPlaysTheSceneTrackStopsAndResumes()
        {
            var audio = Started();
            var music = Find<SwitchComponent>("Audio_Music");
            audio.PlayMusic(MusicType.Level);
            // PlayMusic makes the Audio_Music switch select the child named after the track, and
            // that child starts playing.
            Assert.Equal("Music_Level", music._selectedComponent.name);
            Assert.True(music._selectedComponent.IsPlaying());
            audio.PlayMusic(MusicType.GamePlay);
            // Changing tracks stops the one that was playing.
            Assert.False(Find<Fabric.Component>("Music_Level").IsPlaying());
            Assert.True(Find<Fabric.Component>("Music_GamePlay").IsPlaying());
            audio.StopMusic();
            // StopMusic silences both the switch and its selected child; ResumeMusic then restarts
            // the last track selected, GamePlay, not the first one played.
            Assert.False(music.IsPlaying() || music._selectedComponent.IsPlaying());
            audio.ResumeMusic();
            Assert.True(Find<Fabric.Component>("Music_GamePlay").IsPlaying());
        }

        [Fact]
        public void TheSameTrackOrAPlayingOneIsNotPostedAgain()
        {
            var audio = Started();
            audio.PlayMusic(MusicType.Level);
            var posted = EventManager.Instance.PostedEvents;
            // One PlayMusic call posts exactly two events, in this order: SetSwitch carrying the
            // track name, then PlaySound.
            Assert.Equal(new[] { EventAction.SetSwitch, EventAction.PlaySound }, posted.Select(e => e.Action));
            Assert.Equal("Music_Level", posted[0].Parameter);
            // Asking again for the track that is already playing, and resuming while it plays,
            // both post nothing, so the count stays at two.
            audio.PlayMusic(MusicType.Level);
            audio.ResumeMusic();
            Assert.Equal(2, posted.Count);
        }

        [Fact]
        public void ASoundIsPostedByItsTypeFromTheMainListener()
        {
            var audio = Started();
            // The event is named after the enum member, and it hangs off the MainAudioListener's
            // GameObject rather than the bubble passed in.
            audio.PlaySound(SfxSoundType.Sfx_Bubble_Hit, new GameObject("bubble"));
            var e = EventManager.Instance.PostedEvents.Single();
            Assert.Equal("Sfx_Bubble_Hit", e.Name);
            Assert.Same(Object.FindObjectOfType<MainAudioListener>().gameObject, e.Parent);
            Assert.True(Find<Fabric.Component>("Sfx_Bubble_Hit").IsPlaying());
        }

        [Fact]
        public void MutesAndVolumeApplyAndTheMutesHoldAfterARestart()
        {
            var audio = Started();
            // A fresh start begins with both mutes off.
            Assert.False(audio.IsPrefsMusicMute() || audio.IsPrefsSfxMute());
            audio.SetMusicMute(true);
            audio.SetSfxMute(true);
            audio.SetMusicVolume(0.25f);
            Assert.Equal(0.25f, Find<SwitchComponent>("Audio_Music").Volume);
            // Clearing the host and booting again from m_dataDir acts as a restart; only the mutes
            // are checked afterwards, not the volume.
            EngineHost.Clear();
            Example.Boot.Start(m_dataDir);
            audio = Started();
            Assert.True(audio.IsPrefsMusicMute() && audio.IsPrefsSfxMute());
            Assert.True(Find<SwitchComponent>("Audio_Music").Mute);
            // The single sfx mute covers both the play-scene and the dialog sfx groups, and
            // clearing it unmutes the dialog group again.
            Assert.True(Find<GroupComponent>("Audio_PlaySceneSfx").Mute && Find<GroupComponent>("Audio_DialogSfx").Mute);
            audio.SetSfxMute(false);
            Assert.False(Find<GroupComponent>("Audio_DialogSfx").Mute);
        }
    }
}
