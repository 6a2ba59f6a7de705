/*
 * On each paint event, shows the configured sprite on the bubble. If a particle prefab is set and
 * the bubble has no particle yet, it creates one and attaches it as a child of the bubble graphic.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    [DisallowMultipleComponent]
    public class BubbleCtrl_SimplePaint : MonoBehaviour
    {
        private BubbleController m_bubbleCtl;
        [SerializeField] private Sprite m_sprite;
        [SerializeField] private PrefabName m_particleName = PrefabName.Invalid;

        void Start()
        {
            m_bubbleCtl = GetComponent<BubbleController>();
            m_bubbleCtl.m_onPaintBubbleEvent += OnPaintBubble;
        }

        void OnPaintBubble(BubbleEntity bubble)
        {
            var bubbleGraphic = bubble.m_bubbleGraphic;

            bubbleGraphic.m_spriteRender.enabled = true;
            bubbleGraphic.m_spriteRender.sprite = m_sprite;

            // The null check makes repeated paints keep the existing particle instead of creating
            // another.
            if (m_particleName != PrefabName.Invalid &&
                bubbleGraphic.m_particleEntity == null)
            {
                var particleEntity = m_bubbleCtl.m_bubbleFactory.CreateEntity<ParticleEntity>(m_particleName);
                bubbleGraphic.m_particleEntity = particleEntity;
                // Parented with local values kept, then centred on the graphic and moved to the
                // last place among its siblings.
                particleEntity.m_cachedTr.SetParent(bubbleGraphic.m_cachedTr, false);
                particleEntity.m_cachedTr.localPosition = Vector3.zero;
                particleEntity.m_cachedTr.SetAsLastSibling();
            }
        }
    }
}
