using SolneDex.Bubble.Widget;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>The play scene's top bar: the score, the progress bar with its stars, the target and the pause button.</summary>
    public class UIInGameTopBar : MonoBehaviour
    {
        public UIScore m_labelScore;
        public UIProgressBar m_progressBar;
        public UIGameTarget m_UItarget;
        public Button m_pauseButton;
    }
}
