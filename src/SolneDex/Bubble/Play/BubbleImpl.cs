/*
 * Extension that finds the bubble entity in a grid space. Cells of a pattern group resolve through
 * their group head, so every cell of the group returns the head's bubble.
 */
using UnityEngine;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Logic;

namespace SolneDex.Bubble.Play
{
    public static class BubbleGridSpaceExtension
    {
        public static BubbleEntity GetBubbleEntity(this GridSpaceDef space)
        {
            if (space == null)
            {
                return null;
            }

            if(space.m_groupType == BubbleGroupType.Group_Pattern)
            {
                return space.m_groupHead.m_gridSpaceUI.m_bubbleEntity;
            }

            // A space with no UI object holds no bubble, so null is returned.
            if(space.m_gridSpaceUI == null)
            {
                return null;
            }
            return space.m_gridSpaceUI.m_bubbleEntity;
        }
    }
}

public class BubbleImpl
{
    void Start()
    {
    }

    void Update()
    {
    }
}
