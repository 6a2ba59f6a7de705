/*
 * Spawning starts a coroutine that waits m_lifeTime seconds and then despawns the label, so each
 * score shown removes itself.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The points a matched bubble scored, shown where it burst for m_lifeTime.</summary>
    public class BubbleScoreEntity : EntityBase
    {
        public TMP_Text m_label;
        public float m_lifeTime = 0.8f;

        public int Score
        {
            // The score lives only in the label's text, so reading it parses back what the setter
            // wrote.
            get { return int.Parse(m_label.text); }
            set { m_label.text = value.ToString(); }
        }

        public override void OnSpawn()
        {
            StartCoroutine(Life());
        }

        private IEnumerator Life()
        {
            yield return new WaitForSeconds(m_lifeTime);
            this.Despawn();
        }
    }
}
