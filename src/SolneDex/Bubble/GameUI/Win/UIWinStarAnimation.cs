/*
 * Animates the win-screen stars. ResetToDefault hides every gold star and particle and puts each
 * gold star at a default position. PlayAnim then reveals the first starCount gold stars, either at
 * once or as a DOTween sequence that plays star by star, and calls the completion callback at the
 * end. Each star's tween drops its gold image in from large scale and zero alpha onto the rotation
 * of its slot.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace SolneDex.Bubble.GameUI.Win
{
    public class UIWinStarAnimation : MonoBehaviour
    {
        [SerializeField]
        Vector3 m_starDefPos = Vector3.zero;

        public UIWinStarInfo[] m_starInfo;

        public void PlayAnim(int starCount, bool instant, Action starAnimCompleted=null)
        {
            // A count of 0 or less shows nothing and calls the callback at once.
            if (starCount < 1)
            {
                if (starAnimCompleted!=null)
                    starAnimCompleted.Invoke();
                return;
            }

            if (instant)
            {
                for (int i=0;i<m_starInfo.Length;++i)
                {
                    // For example, starCount 2 with three entries activates indices 0 and 1; any
                    // count above the array length shows every star.
                    if (starCount - 1 >= i) SetGoldStar(m_starInfo[i]);
                }

                if (starAnimCompleted!=null)
                    starAnimCompleted.Invoke();
                return;
            }

            Sequence seq = DOTween.Sequence();

            for(int i=0;i<m_starInfo.Length;++i)
            {
                // Appending makes each star start after the previous one ends. Each star takes 0.3
                // s plus 0.1 s, so three stars take 1.2 s.
                if (starCount - 1 < i) break;

                var tween = PlayAnim(m_starInfo[i]);
                seq.Append(tween);
            }

            seq.OnComplete(()=>{
                if (starAnimCompleted!=null)
                    starAnimCompleted.Invoke();
            });

            seq.Play();
        }

        public void ResetToDefault()
        {
            for (int i=0;i<m_starInfo.Length;++i)
            {
                ResetStar(m_starInfo[i]);
            }
        }

        void ResetStar(UIWinStarInfo starInfo)
        {
            var rt = starInfo.m_goldStarImage.GetComponent<RectTransform>();
            // The star tween only scales, rotates and fades, so this reset position is where the
            // gold star lands.
            rt.anchoredPosition3D = m_starDefPos;

            rt.gameObject.SetActive(false);

            starInfo.m_particle.gameObject.SetActive(false);
        }

        void SetGoldStar(UIWinStarInfo starInfo)
        {   
            starInfo.m_goldStarImage.gameObject.SetActive(true);
        }

        Tween PlayAnim(UIWinStarInfo starInfo)
        {
            var goldImage = starInfo.m_goldStarImage;

            var srcRT = starInfo.m_starImage.GetComponent<RectTransform>();

            // Starts fully transparent so that DOFade fades in from invisible.
            var clr = goldImage.color;
            clr.a = 0f;
            goldImage.color = clr;

            var goldRT = goldImage.GetComponent<RectTransform>();
            // Starts tilted 10 degrees at five times its size. The joined tweens then shrink it to
            // 0.6 while rotating it to the slot's angles and fading it in, and the appended tween
            // settles the scale at 1.
            goldRT.eulerAngles = new Vector3(0f, 0f, 10f);
            goldRT.localScale = new Vector3(5f, 5f, 1f);

            goldImage.gameObject.SetActive(true);

            float duration = 0.3f;

            // tweens
            var scaleDownTween = goldRT.DOScale(0.6f, duration);
            var rotateFixTween = goldRT.DORotate(srcRT.eulerAngles, duration);
            var fadeInTween = goldImage.DOFade(1f, duration);
            var settleTween = goldRT.DOScale(1f, 0.1f);

            Sequence seq = DOTween.Sequence();

            seq = seq.Join(scaleDownTween)
                    .Join(rotateFixTween)
                    .Join(fadeInTween)
                    .Append(settleTween)
                    .OnComplete(()=>{
                        // The particle and landing sound come after the star settles, while OnPlay
                        // plays the star's own sound as its sequence starts.
                        starInfo.m_particle.gameObject.SetActive(true);

                        Singleton<Audio.AudioManager>.Instance.PlaySound(Audio.SfxSoundType.Sfx_Win_Star_Down, goldImage.gameObject);
                    })
                    .OnPlay(()=>{
                        Singleton<Audio.AudioManager>.Instance.PlaySound(starInfo.m_sfxSound, goldImage.gameObject);
                    });

            return seq;
        }
    }
}
