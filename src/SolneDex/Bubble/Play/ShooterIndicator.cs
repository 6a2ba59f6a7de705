using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The aiming line; the aiming-line booster makes it the longer one.</summary>
    public class ShooterIndicator : MonoBehaviour
    {
        public bool m_longerIndicator;
    }
}
