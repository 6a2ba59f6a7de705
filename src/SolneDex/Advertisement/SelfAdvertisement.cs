using System.Collections.Generic;

namespace SolneDex.Advertisement
{
    /// <summary>
    /// The in-house platform: the game's own cross-promotion ads. They ship with the game, so a
    /// load is ready at once; an interstitial is used up by showing it.
    /// </summary>
    public class SelfAdvertisement : Advertisement
    {
        private static SelfAdvertisement s_instance;

        public readonly HashSet<AdsType> m_loaded = new HashSet<AdsType>();
        public readonly HashSet<AdsType> m_onScreen = new HashSet<AdsType>();

        public static SelfAdvertisement GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new SelfAdvertisement();
            }
            return s_instance;
        }

        public override AdvertisersPlatform.Name advertisersName
        {
            get { return AdvertisersPlatform.Name.self; }
        }

        public override bool IsReady(AdsType type)
        {
            return m_loaded.Contains(type);
        }

        public override void LoadAd(AdsType type)
        {
            m_loaded.Add(type);
        }

        public override void ShowBanner()
        {
            m_onScreen.Add(AdsType.Banner);
        }

        public override void ShowGameAd()
        {
            if (m_loaded.Remove(AdsType.Interstitial))
            {
                m_onScreen.Add(AdsType.Interstitial);
            }
        }

        public override void HideAd(AdsType type)
        {
            m_onScreen.Remove(type);
        }
    }
}
