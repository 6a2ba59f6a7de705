using SolneDex.Bubble;
using TMPro;
using UnityEngine;

namespace SolneDex.UI
{
    /// <summary>
    /// The bar above the popups: the player's coins and lives, and the world's name. Hiding it
    /// disables its animated child only, so the bar itself stays findable.
    /// </summary>
    public class UITopBar : MonoBehaviour
    {
        [SerializeField]
        private InOut.UIInOutAnimation m_animation;
        [SerializeField]
        private TextMeshProUGUI m_coinText;
        [SerializeField]
        private TextMeshProUGUI m_lifeText;
        [SerializeField]
        private TextMeshProUGUI m_worldNameText;

        public void Show(bool instant)
        {
            m_animation.gameObject.SetActive(true);
            Update();
            m_animation.Play(InOut.UIAnimationType.In, instant, null);
        }

        public void Hide(bool instant)
        {
            if (m_animation.gameObject.activeSelf)
            {
                m_animation.Play(InOut.UIAnimationType.Out, instant, () => m_animation.gameObject.SetActive(false));
            }
        }

        public void SetWorldName(int episodeName)
        {
            m_worldNameText.text = "World " + episodeName;
        }

        // The counts follow the player's, so a purchase shows at once.
        private void Update()
        {
            Player player = Singleton<Player>.Instance;
            m_coinText.text = player.m_inventory.GetItemCount(GameItem.Type.Coin).ToString();
            m_lifeText.text = player.GetHealthCount().ToString();
        }
    }
}
