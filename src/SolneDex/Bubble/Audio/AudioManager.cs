/*
 * Routes game audio through the Fabric manager and keeps mute choices in PlayerPrefs. Awake builds
 * a static table mapping SfxSoundType values to event names. Start finds the "Audio_Music" switch
 * component and applies the saved mute settings. Music is chosen by posting SetSwitch on the
 * "Music" event with a "Music_"-prefixed name, then started with PlaySound on that event. Effects
 * are posted under their enum names. The music methods use the component found in Start, so they
 * rely on Start having run.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Fabric;

namespace SolneDex.Bubble.Audio
{
    public class AudioManager : Singleton<AudioManager>
    {

        Fabric.SwitchComponent _musicSwitchComponent;
        private static string[] _sfxSoundTypeEventName;

        void Awake()
        {
            CacheSfxSoundEventName();
        }

        static void CacheSfxSoundEventName()
        {
            // The table is static, built once and shared by every instance;
            // SfxSoundTypeToEventName relies on an Awake having built it.
            if (_sfxSoundTypeEventName != null)
            {
                return;
            }

            _sfxSoundTypeEventName = new string[(int)SfxSoundType.Total];

            // Index 0 is left null because the loop starts at 1, so the enum value 0 maps to no
            // event name.
            for (int i = 1; i < (int)SfxSoundType.Total; ++i)
            {
                var type = (SfxSoundType)i;
                _sfxSoundTypeEventName[i] = type.ToString();
            }
        }

        // Use this for initialization
        void Start()
        {
            _musicSwitchComponent = Fabric.GetFabricManager.Instance().GetComponentByName("Audio_Music") as Fabric.SwitchComponent;
            SetMusicMute(IsPrefsMusicMute());
            SetSfxMute(IsPrefsSfxMute());
        }

        public bool IsPrefsMusicMute()
        {
            // A missing key reads as 0, so music and effects both start unmuted on first run.
            return PlayerPrefs.GetInt("Music_Mute") != 0;
        }

        void SetPrefMusicMute(bool mute)
        {
            PlayerPrefs.SetInt("Music_Mute", mute ? 1 : 0);
            // Save writes the preference at once rather than waiting for the application to quit.
            PlayerPrefs.Save();
        }

        public bool IsPrefsSfxMute()
        {
            return PlayerPrefs.GetInt("Sfx_Mute") != 0;
        }

        void SetPrefSfxMute(bool mute)
        {
            PlayerPrefs.SetInt("Sfx_Mute", mute ? 1 : 0);
            PlayerPrefs.Save();
        }

        public void ResumeMusic()
        {
            // Posts the play event only when nothing is playing, so calling this during playback
            // does not restart the track.
            if (!_musicSwitchComponent.IsPlaying())
            {
                var listener = CachedMonoBehavior<MainAudioListener>.Instance.gameObject;
                EventManager.Instance.PostEvent("Music", EventAction.PlaySound, listener);
            }
        }

        public void StopMusic()
        {
            _musicSwitchComponent.Stop();
        }

        public void PlayMusic(MusicType type)
        {
            string eventName = MusicTypeToName(type);
            // The switch is changed only when no track is selected or the selected one has another
            // name, so asking for the current track leaves it playing.
            if (_musicSwitchComponent._selectedComponent == null || _musicSwitchComponent._selectedComponent.name != eventName)
            {
                var listener = CachedMonoBehavior<MainAudioListener>.Instance.gameObject;
                EventManager.Instance.PostEvent("Music", EventAction.SetSwitch, eventName, listener);
            }
            ResumeMusic();
        }

        public void PlaySound(SfxSoundType type, GameObject fromObject = null)
        {
            string sfxName = SfxSoundTypeToEventName(type);
            // The fromObject argument is replaced, so every effect is posted from the
            // MainAudioListener object.
            fromObject = CachedMonoBehavior<MainAudioListener>.Instance.gameObject;
            EventManager.Instance.PostEvent(sfxName, fromObject);
        }

        public void SetSfxMute(bool mute)
        {
            var sfxPlaySceneComponent = Fabric.GetFabricManager.Instance().GetComponentByName("Audio_PlaySceneSfx") as Fabric.GroupComponent;
            // Each group is muted only if it is found, but the preference is saved either way.
            if (sfxPlaySceneComponent != null)
            {
                sfxPlaySceneComponent.Mute = mute;
            }

            var sfxDialogComponent = Fabric.GetFabricManager.Instance().GetComponentByName("Audio_DialogSfx") as Fabric.GroupComponent;
            if (sfxDialogComponent != null)
            {
                sfxDialogComponent.Mute = mute;
            }
            SetPrefSfxMute(mute);
        }

        public static string SfxSoundTypeToEventName(SfxSoundType type)
        {
            return _sfxSoundTypeEventName[(int)type];
        }

        public static string MusicTypeToName(MusicType type)
        {
            return "Music_" + type.ToString();
        }

        public void SetMusicVolume(float volume)
        {
            _musicSwitchComponent.SetVolume(volume);
        }

        public void SetMusicMute(bool mute)
        {
            _musicSwitchComponent.Mute = mute;
            SetPrefMusicMute(mute);
        }
    }
}
