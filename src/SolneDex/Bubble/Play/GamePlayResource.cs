/*
 * Holds the sprites for bubble types, obstacles and effects that are assigned in the inspector, so
 * gameplay code can get them from one component. It also maps bubble colours to sprites through an
 * ordered list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using SolneDex.Bubble.Play;

namespace SolneDex.Bubble.Play
{
	public class GamePlayResource : MonoBehaviour
	{
		public Sprite m_iceBubbleSprite;
		public Sprite m_punishmentSprite;
		public Sprite m_coverBubbleSprite;
		public Sprite m_shieldSprite;
	    
	    public Sprite m_emptyBubbleSprite;

		public Sprite m_t3BubbleSprite;
		public Sprite m_t7BubbleSprite;

		public Sprite m_ghostSprite;

		public Sprite m_woodSprite;
		public Sprite m_damagedWoodSprite;
	    public Sprite m_brickSprite;

		public Sprite m_lightSprite;

		public Sprite m_smallBombSprite;
		public Sprite m_blackHoleSprite;
		public Sprite m_goldenStoneSprite1;
		public Sprite m_goldenStoneSprite2;
		public Sprite m_goldenStoneSprite3;
		
		public Sprite m_tintSprite;
		
		public Sprite m_attachedAnimalSprite;
		
		public List<Sprite> m_colorSpriteList;
	    public Sprite GetColorSprite(BubbleColor.Color c)
	    {
	        if (c == BubbleColor.Color.None)
	        {
	            Debug.LogError("cannot get sprite for color none");
	            return null;
	        }
	        // Colour values are shifted down by one, so the colour with value 1 uses list slot 0
	        // and value 3 uses slot 2; a list shorter than the colour range logs an error and
	        // returns null.
	        int index = (int)c - 1;
	        if (index >= m_colorSpriteList.Count)
	        {
	            Debug.LogError("error");
	            return null;
	        }

	        return m_colorSpriteList[index];
	    }
	}
}
