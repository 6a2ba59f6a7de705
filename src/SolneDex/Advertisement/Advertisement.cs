/*
 * AdItem is a plain record of ad fields. Advertisement is the base for ad network wrappers, whose
 * virtual members default to doing nothing or to reporting false or an empty string. A caller gets
 * a wrapper from the static Instance factory and then works through the overridable methods. In
 * the base, only the stored dismiss callback and the logging tag hold any state.
 */
using UnityEngine;
using SolneDex.Bubble;

namespace SolneDex.Advertisement
{
    public class AdItem
    {
        public string url;
        public string type;
        public string name;
        public string pname;
        public string optin;
        public string optout;
        public string[] tag;
        public int hit;
        public int weight;
        public int orgWeight;
    }

    public abstract class Advertisement
    {
        protected System.Action mOnDismissScreen;


        protected Advertisement()
        {

        }

        private static string TAG = "Advertisement";

        /// <summary>
        /// The base reports None; an override is needed to report any other network.
        /// </summary>
        public virtual AdvertisersPlatform.Name advertisersName
        {
            get { return AdvertisersPlatform.Name.None; }
        }

        /// <summary>
        /// Only self yields an object, the SelfAdvertisement singleton. Unity, vungle, admob,
        /// facebook and inmobi fall through with null, and every other value, None included, logs a
        /// warning and also returns null, so callers must check the result.
        /// </summary>
        public static Advertisement Instance(AdvertisersPlatform.Name name)
        {
            Advertisement ad = null;
            switch (name)
            {
                case AdvertisersPlatform.Name.unity:
                    break;
                case AdvertisersPlatform.Name.vungle:
                    break;
                case AdvertisersPlatform.Name.admob:
                    break;
                case AdvertisersPlatform.Name.facebook:
                    break;
                case AdvertisersPlatform.Name.self:
                    ad = SelfAdvertisement.GetInstance();
                    break;
                case AdvertisersPlatform.Name.inmobi:
                    break;
                default:
                    Debug.LogWarning("Advertisement name unkown " + name);
                    break;
            }

            return ad;
        }

        /// <summary>
        /// The base reports false; true can only come from an override.
        /// </summary>
        public virtual bool Init(AdvertisementManager adMsg)
        {
            return false;
        }

        public virtual string GetPluginVersion()
        {
            return string.Empty;
        }

        public virtual string GetSdkVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// Replaces any earlier callback; the base never invokes it, so a subclass decides when a
        /// dismissal fires it.
        /// </summary>
        public void SetAdListener(System.Action onDismissScreen)
        {
            mOnDismissScreen = onDismissScreen;
        }
        public virtual void OnPause()
        {

        }
        public virtual void OnResume()
        {

        }

        public virtual void OnDestroy()
        {

        }
        public virtual bool IsSoundEnabled()
        {
            return false;
        }

        public virtual void SetSoundEnabled(bool isEnabled)
        {
        }
        public virtual void SetAdOrientation(int orientation)
        {
        }
        public virtual void SetLogLevel(int level)
        {

        }

        public virtual void ShowGameAd()
        {

        }

        public virtual void ShowGameNativeAd(int w, int h, int x, int y)
        {
        }

        public virtual bool CanShowMoreGame()
        {
            return false;
        }

        public virtual void PlayVideoAd(bool isReward)
        {
        }
        public virtual bool IsVideoAdAvailable()
        {
            return false;
        }
        public virtual void ShowBanner()
        {

        }
        public virtual void HideAd(AdsType type)
        {
        }
        public virtual void SetRewardListener(System.Action rewardListener)
        {
        }

        public virtual void LoopEvent()
        {
        }
        public virtual bool IsReady(AdsType type)
        {
            return false;
        }
        public virtual void LoadAd(AdsType type)
        {
        }

        /// <summary>
        /// The message is printed with the Advertisement tag only after AdCtrDebug.OpenDebug has
        /// turned debugging on.
        /// </summary>
        public static void Log(string msg)
        {
            if (AdCtrDebug.IsOpenedDebug())
            {
                Debug.Log(TAG + ":=>" + msg);
            }
        }
    }
}
