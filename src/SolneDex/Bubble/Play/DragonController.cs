using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The dragons of hit mode.</summary>
    public class DragonController : MonoBehaviour
    {
        /// <summary>Puts a dragon behind each dragon-shield bubble in view that has none yet.</summary>
        public void SpawnDragon()
        {
            foreach (var bubble in this.FindObjectOfTypeInCache<GameLevel>().m_bubbleLists)
            {
                var shield = bubble.m_bubbleGraphic as BubbleGraphic_DragonShield;
                if (shield != null && shield.m_dragon == null && bubble.m_isAlive)
                {
                    var dragon = new GameObject("Dragon", typeof(DragonActorEntity)).GetComponent<DragonActorEntity>();
                    dragon.m_dragonController = this;
                    dragon.m_cachedTr.position = shield.m_cachedTr.position;
                    shield.AddDragon(dragon);
                }
            }
        }

        /// <summary>A shield broken by a shot of its own colour counts as a hit on the level's target.</summary>
        public void OnShieldForceDestroy(BubbleEntity shield)
        {
            this.FindObjectOfTypeInCache<BaseGameTarget>().OnCollectTarget();
        }
    }
}
