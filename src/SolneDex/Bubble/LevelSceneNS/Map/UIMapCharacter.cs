using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
    /// <summary>The player's marker on the map; MapCharacter moves it.</summary>
    public class UIMapCharacter : MonoBehaviour
    {
    }
}
