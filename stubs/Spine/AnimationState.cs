// Stand-in for the Spine runtime's AnimationState, AnimationStateData, TrackEntry and Animation: tracks of timed animations that end and raise End.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public readonly string name;
        internal readonly float duration;

        internal Animation(string name)
        {
            this.name = name;
            // The duration comes from Skeleton's host-set table, 1 s for an unknown name, whereas
            // Spine takes it from the skeleton data's timelines.
            duration = Skeleton.DurationOf(name);
        }
    }

    public class TrackEntry
    {
        public readonly Animation animation;
        internal readonly bool loop;
        internal float time;
        internal float delay;
        internal TrackEntry next;

        internal TrackEntry(string animationName, bool loop)
        {
            animation = new Animation(animationName);
            this.loop = loop;
        }
    }

    public class AnimationStateData
    {
        private readonly Dictionary<(string, string), float> m_mixes = new Dictionary<(string, string), float>();

        /// <summary>
        /// The mix is only kept to time queued entries; nothing is crossfaded here, while Spine
        /// blends the two animations over that time.
        /// </summary>
        public void SetMix(string fromName, string toName, float duration)
        {
            m_mixes[(fromName, toName)] = duration;
        }

        internal float GetMix(string fromName, string toName)
        {
            float mix;
            return m_mixes.TryGetValue((fromName, toName), out mix) ? mix : 0f;
        }
    }

    // As in Spine 2.x, End is raised while the ending entry is still the track's current one.
    public class AnimationState
    {
        private const float Epsilon = 1e-4f;
        private readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

        public delegate void StartEndDelegate(AnimationState state, int trackIndex);

        public event StartEndDelegate End;

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        public AnimationStateData Data { get; private set; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Any name is taken here; Spine throws ArgumentException when its skeleton data has no
            // animation by that name.
            var entry = new TrackEntry(animationName, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        // A delay of 0 or less counts from the end of the previous entry, less their mix time.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry(animationName, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            last.next = entry;
            entry.delay = delay > 0f ? delay : delay + last.animation.duration - Data.GetMix(last.animation.name, animationName);
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (GetCurrent(trackIndex) == null)
            {
                return;
            }
            End?.Invoke(this, trackIndex);
            m_tracks[trackIndex] = null;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < m_tracks.Count; ++i)
            {
                ClearTrack(i);
            }
            m_tracks.Clear();
        }

        public void Update(float delta)
        {
            for (int i = 0; i < m_tracks.Count; ++i)
            {
                TrackEntry current = m_tracks[i];
                if (current == null)
                {
                    continue;
                }
                current.time += delta;
                TrackEntry next = current.next;
                if (next != null && current.time >= next.delay - Epsilon)
                {
                    next.time = current.time - next.delay;
                    SetCurrent(i, next);
                }
                else if (next == null && !current.loop && current.time >= current.animation.duration - Epsilon)
                {
                    ClearTrack(i);
                }
            }
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (m_tracks.Count <= trackIndex)
            {
                m_tracks.Add(null);
            }
            if (m_tracks[trackIndex] != null)
            {
                End?.Invoke(this, trackIndex);
            }
            m_tracks[trackIndex] = entry;
        }
    }
}
