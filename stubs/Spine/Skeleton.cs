// Stand-in for the Spine runtime's Skeleton, Slot and Bone: the pose data the game reads and sets.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Slot
    {
        public float A { get; set; } = 1f;
    }

    public class Bone
    {
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
    }

    // Without skeleton data, a slot or bone exists from the first time it is looked up.
    public class Skeleton
    {
        // Host-facing: animation durations in seconds by name, shared by every skeleton; unknown names last 1 s.
        public static readonly Dictionary<string, float> AnimationDurations = new Dictionary<string, float>();

        private readonly Dictionary<string, Slot> m_slots = new Dictionary<string, Slot>();
        private readonly Dictionary<string, Bone> m_bones = new Dictionary<string, Bone>();

        static Skeleton()
        {
            EngineHost.Clearing += AnimationDurations.Clear;
        }

        public string SkinName { get; private set; }

        internal static float DurationOf(string animationName)
        {
            float duration;
            return animationName != null && AnimationDurations.TryGetValue(animationName, out duration) ? duration : 1f;
        }

        public Slot FindSlot(string slotName)
        {
            Slot slot;
            if (!m_slots.TryGetValue(slotName, out slot))
            {
                m_slots[slotName] = slot = new Slot();
            }
            return slot;
        }

        public Bone FindBone(string boneName)
        {
            Bone bone;
            if (!m_bones.TryGetValue(boneName, out bone))
            {
                m_bones[boneName] = bone = new Bone();
            }
            return bone;
        }

        public void SetSkin(string skinName)
        {
            SkinName = skinName;
        }

        public void SetSlotsToSetupPose()
        {
            foreach (var slot in m_slots.Values)
            {
                slot.A = 1f;
            }
        }
    }
}
