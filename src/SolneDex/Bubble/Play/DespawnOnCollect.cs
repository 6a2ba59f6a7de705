/*
 * Makes an entity collectable by despawning its EntityBase when collected.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class DespawnOnCollect : MonoBehaviour, ICollectable
    {
        public void OnCollected()
        {
            this.GetComponent<EntityBase>().Despawn();
        }
    }
}
