using SolneDex.Advertisement;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.UI
{
    /// <summary>The main menu scene: Play goes to the level map; it shows the developer's icon ad at m_iconAdTr when there is one.</summary>
    public class MenuScene : CachedMonoBehavior<MenuScene>
    {
        [SerializeField]
        private RectTransform m_iconAdTr;
        [SerializeField]
        private Button m_buttonPlay;

        void Start()
        {
            m_buttonPlay.onClick.AddListener(() => SceneManager.Instance.LoadScene(SceneInfo.Type.Level, null, 0f));
        }

        public void UpdateDevIconAdsVisible(bool visible)
        {
            AdvertisementManager ads = Singleton<AdvertisementManager>.Instance;
            if (!visible || !ads.HaveIconAd())
            {
                ads.HideDevIconAd();
                return;
            }
            Vector3 screen = Singleton<UIManager>.Instance.m_UICamera.WorldToScreenPoint(m_iconAdTr.position);
            ads.ShowDevIconAd(screen.x, screen.y);
        }
    }
}
