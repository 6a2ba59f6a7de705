using SolneDex.Bubble.Play;
using TMPro;
using UnityEngine;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>The level's target on the in-game top bar: its icon, where rescued animals fly, and the count reached of the count to reach.</summary>
    public class UIGameTarget : MonoBehaviour
    {
        [SerializeField]
        private Transform m_iconTr;
        [SerializeField]
        private TextMeshProUGUI m_countText;

        public Vector3 GetTargetPosition()
        {
            return m_iconTr.position;
        }

        private void Update()
        {
            var mode = GamePlayScene.Instance.m_gameMode;
            if (mode != null && mode.m_gamePlayTarget != null)
            {
                m_countText.text = mode.m_gamePlayTarget.m_curCollectionCount + "/" + mode.m_gamePlayTarget.m_maxCollectionCount;
            }
        }
    }
}
