/*
 * Holds only references, with no logic of its own: the level sprite and name text, each with a
 * locked and an unlocked look, the star container, a locked-star sprite and the three star
 * renderers.
 */
using TMPro;
using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
    /// <summary>The art of one level on the map, which LevelItemIconHelper styles.</summary>
    public class UIMapLevelItem : MonoBehaviour
    {
        public MapLevelItem m_mapLevelItem;
        public SpriteRenderer m_spriteRenderer;
        public Sprite m_spriteUnlock;
        public Sprite m_spriteLocked;
        public TextMeshPro m_levelNameRenderer;
        public Material m_materialLevelNameUnlock;
        public Material m_materialLevelNameLock;
        public GameObject m_starContainer;
        public Sprite m_spriteStarLock;
        public SpriteRenderer m_starRendererLeft;
        public SpriteRenderer m_starRendererMiddle;
        public SpriteRenderer m_starRendererRight;
    }
}
