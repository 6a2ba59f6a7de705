using TMPro;
using UnityEngine;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>The score on the in-game top bar.</summary>
    public class UIScore : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_scoreText;

        public void SetScore(int score, bool withAnim)
        {
            m_scoreText.text = score.ToString();
        }
    }
}
