using UnityEngine;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>The burst shown where a star is won.</summary>
    public class VfxGetStar : MonoBehaviour
    {
    }
}
