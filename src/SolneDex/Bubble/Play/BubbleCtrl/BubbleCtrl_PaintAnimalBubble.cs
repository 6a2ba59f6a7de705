/*
 * Paints an animal bubble. It swaps in a serialized grid sprite when one is set and shows the
 * renderer if a sprite is present. It also spawns one Spine object under the graphic's root and
 * despawns it when the graphic is destroyed.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    /// <summary>
    /// 绘制动物泡泡
    /// </summary>
    public class BubbleCtrl_PaintAnimalBubble : MonoBehaviour
    {
        private BubbleController m_bubbleCtl;

        [SerializeField]
        private PrefabName m_spineName;
        [SerializeField]
        private Sprite m_gridSprite;
        [SerializeField]
        private Vector3 m_spineLocalPosition;
        [SerializeField]
        private Vector3 m_spineLocalScale = Vector3.one;

        void Start()
        {
            m_bubbleCtl = GetComponent<BubbleController>();
            m_bubbleCtl.m_onPaintBubbleEvent += OnPaintBubble;
        }

        public void OnPaintBubble(BubbleEntity bubble)
        {
            var graphic = bubble.m_bubbleGraphic;

            // set main gird sprite
            if(m_gridSprite != null)
            {
                graphic.m_spriteRender.sprite = m_gridSprite;
            }

            if (graphic.m_spriteRender.sprite != null)
            {
                //显示出来
                graphic.m_spriteRender.enabled = true;
            }
            // spawn spine object
            if (m_spineName != PrefabName.Invalid && graphic.m_spineEntity == null)
            {
                //Spine动画也需要到预制体处注册
                var spineEntity = m_bubbleCtl.m_bubbleFactory.CreateEntity<SpineEntity>(m_spineName);
                // The m_spineEntity check stops repeated paints from spawning a second Spine
                // object. Passing false keeps local values, so the position and scale set next are
                // relative to the graphic root.
                spineEntity.m_cachedTr.SetParent(graphic.m_rootObjectTr, false);
                spineEntity.m_cachedTr.localPosition = m_spineLocalPosition;
                spineEntity.m_cachedTr.localScale = m_spineLocalScale;
                spineEntity.m_cachedTr.SetAsLastSibling();
                graphic.m_spineEntity = spineEntity;
                graphic.m_onDestroyEvent += RemoveSpine;
            }
        }

        void RemoveSpine(BubbleGraphic bubbleUI)
        {
            var entity = bubbleUI.m_spineEntity;
            if(entity == null)
            {
                return;
            }
            entity.Despawn();
            // Clearing the reference lets the next paint of a reused graphic spawn a fresh Spine
            // object.
            bubbleUI.m_spineEntity = null;
        }

    }
}
