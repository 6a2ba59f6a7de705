/*
 * Awake wires each slot button once, and a click reports m_levelNameStart plus the slot's index,
 * so Init must set the range before clicks give real levels. UpdateLevelItemUI then reads
 * LevelManager for each level in the range and sets each slot's visibility, name, clickability,
 * label and stars. After Init sets a new range, the page shows it only once UpdateLevelItemUI is
 * called again. PlayAnim only changes the page's scale.
 */
using System;
using DG.Tweening;
using SolneDex.Bubble.Level;
using SolneDex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.LevelSceneNS
{
    /// <summary>
    /// One page of the level list: a slot a level from m_levelNameStart up to but not including
    /// m_levelNameEnd, with its number and best stars; a locked level's slot cannot be clicked.
    /// </summary>
    public class UILevelItemPage : MonoBehaviour
    {
        [SerializeField]
        private Button[] m_itemButtons;
        public PageViewItem m_pageItem;
        public int m_levelNameStart { get; private set; }
        public int m_levelNameEnd { get; private set; }
        public event Action<int> m_onLevelItemClickEvent;

        void Awake()
        {
            for (int i = 0; i < m_itemButtons.Length; i++)
            {
                // The copy keeps each listener on its own slot, because capturing i would give
                // every listener the array's length.
                int slot = i;
                m_itemButtons[i].onClick.AddListener(() =>
                {
                    if (m_onLevelItemClickEvent != null)
                    {
                        // m_levelNameStart is read at click time, so a page given a new range by
                        // Init needs no rewiring: with start 21, slot 2 reports level 23.
                        m_onLevelItemClickEvent(m_levelNameStart + slot);
                    }
                });
            }
        }

        public void Init(int episodeName, int levelNameStart, int levelNameEnd)
        {
            m_levelNameStart = levelNameStart;
            m_levelNameEnd = levelNameEnd;
        }

        public void UpdateLevelItemUI()
        {
            LevelManager lm = Singleton<LevelManager>.Instance;
            for (int i = 0; i < m_itemButtons.Length; i++)
            {
                Button button = m_itemButtons[i];
                int levelName = m_levelNameStart + i;
                // Slots past the end are hidden: with start 25, end 31 and 9 buttons, slots 0 to 5
                // show levels 25 to 30, and slots 6 to 8 are turned off.
                button.gameObject.SetActive(levelName < m_levelNameEnd);
                if (levelName >= m_levelNameEnd)
                {
                    continue;
                }
                LevelItemStatus status = lm.GetLevelStatus(levelName);
                button.name = "Level " + levelName;
                // A locked level's slot stays visible but cannot be clicked.
                button.interactable = status.m_isUnlocked;
                button.GetComponentInChildren<TMP_Text>(true).text = levelName.ToString();
                // Passing true also searches inactive children.
                UILevelItemStarCtrl stars = button.GetComponentInChildren<UILevelItemStarCtrl>(true);
                for (int star = 0; star < 3; star++)
                {
                    // With two stars, stars 0 and 1 are on and star 2 is off.
                    stars.SetOn(star, star < status.m_highestStars);
                }
            }
        }

        /// <summary>The page grows in from a little smaller.</summary>
        public void PlayAnim(TweenCallback onComplete)
        {
            // The scale is reset before the tween, so the page grows from 0.8 each time; OutBack
            // overshoots 1 a little before it settles.
            transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).OnComplete(onComplete);
        }
    }
}
