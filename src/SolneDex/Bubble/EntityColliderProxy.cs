using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>Sits on a collider's object and names the entity the collider belongs to (the nearest one above it).</summary>
    public abstract class EntityColliderProxy : MonoBehaviour
    {
        public abstract EntityType.Type entityType { get; }

        public EntityBase Entity
        {
            get { return GetComponentInParent<EntityBase>(); }
        }
    }
}
