using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The dragons of hit mode.</summary>
    public class DragonController : MonoBehaviour
    {
        /// <summary>A shield broken by a shot of its own colour counts as a hit on the level's target.</summary>
        public void OnShieldForceDestroy(BubbleEntity shield)
        {
            this.FindObjectOfTypeInCache<BaseGameTarget>().OnCollectTarget();
        }
    }
}
