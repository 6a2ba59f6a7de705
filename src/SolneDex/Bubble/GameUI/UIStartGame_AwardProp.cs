using System;
using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>The props found in the gift box, shown one slot after another.</summary>
    public class UIStartGame_AwardProp : MonoBehaviour
    {
        public UIStartGame_Item[] m_propItems;

        public void Init()
        {
            foreach (UIStartGame_Item item in m_propItems)
            {
                item.SetItem(GameItem.Type.None, string.Empty);
                item.gameObject.SetActive(false);
            }
        }

        /// <summary>Fills a slot for each prop (the rest stay empty), each popping in after the last; then onComplete.</summary>
        public void ShowPropAnim(Action onComplete, GameItem.Type[] props)
        {
            Sequence seq = DOTween.Sequence();
            int count = props == null ? 0 : Math.Min(props.Length, m_propItems.Length);
            for (int i = 0; i < count; ++i)
            {
                UIStartGame_Item item = m_propItems[i];
                item.SetItem(props[i], props[i].ToString());
                item.gameObject.SetActive(true);
                item.transform.localScale = Vector3.zero;
                seq.Append(item.transform.DOScale(1f, 0.2f));
            }
            seq.OnComplete(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }
    }
}
