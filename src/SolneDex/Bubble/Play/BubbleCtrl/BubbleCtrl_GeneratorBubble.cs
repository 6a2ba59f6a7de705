/*
 * Cycles a generator bubble through three inspector-set sprites. Painting shows the sprite for the
 * bubble's current generator state. The go-to-next event advances that state with wrap-around and
 * repaints at once.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    /// <summary>
    /// 放生泡泡
    /// </summary>
    [DisallowMultipleComponent ]
    public class BubbleCtrl_GeneratorBubble : MonoBehaviour
    {
        private BubbleController m_bubbleCtl;

        [SerializeField]
        private Sprite m_spriteState1;
        [SerializeField]
        private Sprite m_spriteState2;
        [SerializeField]
        private Sprite m_spriteState3;


        void Start()
        {
            m_bubbleCtl = GetComponent<BubbleController>();
            m_bubbleCtl.m_onPaintBubbleEvent += OnPaintBubble;
            m_bubbleCtl.m_ctlGeneratorGoToNextEvent += OnCtrlGeneratorGoToNextState;
        }

        /// <summary>
        /// Maps State1, State2 and State3 to their serialized sprites. Any other value gives null,
        /// which leaves the renderer enabled but blank.
        /// </summary>
        Sprite GetSpriteFromState(BubbleEntity bubble)
        {
            switch (bubble.m_generatorState)
            {
                case BubbleEntity.GeneratorState.State1:
                    return m_spriteState1;
                case BubbleEntity.GeneratorState.State2:
                    return m_spriteState2;
                case BubbleEntity.GeneratorState.State3:
                    return m_spriteState3;
                default:
                    break;
            }
            return null;
        }


        void OnPaintBubble(BubbleEntity bubble)
        {
            var graphic = bubble.m_bubbleGraphic;
            
            
            graphic.m_spriteRender.enabled = true;
            graphic.m_spriteRender.sprite = GetSpriteFromState(bubble);
        }

        BubbleEntity.GeneratorState GetNextState(BubbleEntity bubble)
        {
            // Relies on the enum's declaration order: adding one moves to the following state, and
            // anything past State3 wraps to State1. So State1 goes to State2, and State3 goes back
            // to State1.
            BubbleEntity.GeneratorState state = bubble.m_generatorState + 1;
            if(state > BubbleEntity.GeneratorState.State3)
            {
                state = BubbleEntity.GeneratorState.State1;
            }
            return state;
        }

        void OnCtrlGeneratorGoToNextState(BubbleEntity bubble)
        {
            bubble.m_generatorState = GetNextState(bubble);
            OnPaintBubble(bubble);
        }
    }

}
