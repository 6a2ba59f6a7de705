using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The bar of boosters the player can use in play: hidden while the level starts, shown when play begins.</summary>
    public class BoosterBarManager : MonoBehaviour
    {
        public GameObject m_barRoot;

        public void InitALlBoosterBar()
        {
            m_barRoot.SetActive(false);
        }

        public void ShowAllBoosterBar()
        {
            m_barRoot.SetActive(true);
        }
    }
}
