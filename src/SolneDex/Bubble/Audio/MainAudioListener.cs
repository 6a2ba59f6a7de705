using UnityEngine;

namespace SolneDex.Bubble.Audio
{
    /// <summary>
    /// Marks the object that hears the game; every music and sound event is posted from it.
    /// </summary>
    public class MainAudioListener : MonoBehaviour
    {
    }
}
