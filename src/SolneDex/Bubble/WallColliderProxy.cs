/*
 * Collider proxy that reports itself as a wall. It exposes its entity cast with as, so wallEntity
 * is null when the entity is not a WallEntity.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    public class WallColliderProxy : EntityColliderProxy
    {
        public override EntityType.Type entityType
        {
            get
            {
                return EntityType.Type.Wall;
            }
        }

        public virtual WallEntity wallEntity
        {
            get
            {
                return this.Entity as WallEntity;
            }
        }
    }
}
