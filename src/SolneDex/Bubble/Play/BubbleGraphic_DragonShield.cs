/*
 * Adds a dragon slot to a bubble graphic, with a shield sprite matched to the bubble colour. Only
 * one dragon can be held until it is removed. On a colour change the shield renderer is enabled
 * only while a dragon is held.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Play
{
    public class BubbleGraphic_DragonShield : BubbleGraphic
    {
        public DragonActorEntity m_dragon { get; private set; }
        public Sprite m_shieldSprite_red;
        public Sprite m_shieldSprite_blue;
        public Sprite m_shieldSprite_yellow;
        public Sprite m_shieldSprite_green;
        public Sprite m_shieldSprite_purple;

        public SpriteRenderer m_shieldColorRenderer;
        public Transform m_dragonContainerTr;

        public void AddDragon(DragonActorEntity dragon)
        {
            // A second dragon is rejected with an error, and the first stays in place.
            if (m_dragon != null)
            {
                Debug.LogError("Dragon is exist");
                return;
            }

            m_dragon = dragon;

            // The dragon keeps its world position while moving under the container.
            dragon.m_cachedTr.SetParent(m_dragonContainerTr, true);
            dragon.m_cachedTr.SetLocalZ(0f);

            m_shieldColorRenderer.enabled = true;
            // The sprite comes from the attached entity's current colour, so an entity must be
            // attached first.
            m_shieldColorRenderer.sprite = ColorToSprite(this.m_bubbleColor);
        }

        /// <summary>
        /// Only the reference is dropped; the shield renderer, its sprite and the dragon's parent
        /// are left as they are.
        /// </summary>
        public DragonActorEntity RemoveDragonAndKeepUI()
        {
            var dragon = m_dragon;
            m_dragon = null;

            return dragon;
        }

        public override void OnChangeColor(BubbleColor.Color newColor, bool withAnim)
        {
            base.OnChangeColor(newColor, withAnim);

            m_shieldColorRenderer.enabled = (m_dragon != null);
            m_shieldColorRenderer.sprite = ColorToSprite(newColor);
        }

        private Sprite ColorToSprite(BubbleColor.Color color)
        {
            switch (color)
            {
                case BubbleColor.Color.Red:
                    return m_shieldSprite_red;
                case BubbleColor.Color.Blue:
                    return m_shieldSprite_blue;
                case BubbleColor.Color.Yellow:
                    return m_shieldSprite_yellow;
                case BubbleColor.Color.Green:
                    return m_shieldSprite_green;
                case BubbleColor.Color.Purple:
                    return m_shieldSprite_purple;
                // Any colour besides the five listed logs an error and returns a null sprite, so
                // the shield shows nothing.
                default:
                    Debug.LogError("Unknow shield color");
                    return null;
            }
        }
    }
}
