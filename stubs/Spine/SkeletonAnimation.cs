// Stand-in for spine-unity (Spine.Unity): the SkeletonAnimation component that advances its AnimationState each frame, and the inspector attributes.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        private Skeleton m_skeleton;
        private AnimationState m_state;

        public Skeleton Skeleton
        {
            get { Initialize(); return m_skeleton; }
        }

        public AnimationState state
        {
            get { Initialize(); return m_state; }
        }

        private void Initialize()
        {
            if (m_state == null)
            {
                m_skeleton = new Skeleton();
                m_state = new AnimationState(new AnimationStateData());
            }
        }

        private void Update()
        {
            // Only time moves here; spine-unity also applies the state to the skeleton and scales
            // time by timeScale.
            state.Update(Time.deltaTime);
        }
    }

    public class SpineAnimation : Attribute
    {
        public SpineAnimation(string startsWith = "", string dataField = "")
        {
        }
    }

    public class SpineSkin : Attribute
    {
    }

    public class SpineBone : Attribute
    {
    }

    public class SpineSlot : Attribute
    {
    }
}
