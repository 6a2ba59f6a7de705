/*
 * Wall entity whose type, bounce flag, edge collider and bounce sound are set in the inspector.
 * Only m_canBounce has a setter, so code can switch bouncing at runtime while the other values
 * stay read-only.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    public class WallEntity : EntityBase
    {
        [SerializeField]
        private EntityType.WallType _wallType;

        [SerializeField]
        private bool _canBounce;

        [SerializeField]
        private EdgeCollider2D _edgeCollider2D;

        [SerializeField]
        private Audio.SfxSoundType _bounceSoundType;

        public EntityType.WallType m_wallType { get { return this._wallType; } }

        public bool m_canBounce
        {
            set
            {
                this._canBounce = value;
            }
            get
            {
                return this._canBounce;
            }
        }

        public EdgeCollider2D m_edgeCollider2D { get { return this._edgeCollider2D; } }
        
        public Audio.SfxSoundType bounceSoundType { get { return this._bounceSoundType; } }
    }
}
