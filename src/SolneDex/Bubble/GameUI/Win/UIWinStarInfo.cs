/*
 * Per-star references: the slot image, its gold overlay, the start sound and the landing particle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI.Win
{
    public class UIWinStarInfo : MonoBehaviour
    {
        public Image m_starImage;
        public Image m_goldStarImage;

        public Audio.SfxSoundType m_sfxSound;

        public ParticleSystem m_particle;
    }
}
