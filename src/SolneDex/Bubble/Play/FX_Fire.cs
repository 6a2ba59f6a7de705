using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The flames around the play area in super mode; they burn while it is enabled.</summary>
    public class FX_Fire : MonoBehaviour
    {
    }
}
