/*
 * Sets a map level item's look from its level info: unlocked or locked icon sprite and name
 * material, the star row and the level number text. An unlocked level with stars gets that many
 * star slots on through SetupStar, an unlocked level with none hides the star container, and a
 * locked level has all three slots given the locked star sprite while their on or off state is
 * left as it was.
 */
using UnityEngine;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Level;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
	public static class LevelItemIconHelper
	{
	    /// <summary>
	    /// Public entry point; it only applies the default setup.
	    /// </summary>
	    public static void  SetupUI(UIMapLevelItem mapLevelItem)
	    {
	        SetupDefaultUI(mapLevelItem);
	    }

	    private static void  SetupDefaultUI(UIMapLevelItem levelItemUI)
	    {
	        LevelItemInfo info = levelItemUI.m_mapLevelItem.m_levelItemInfo;
	        bool isUnlocked = info.m_status.m_isUnlocked;

	        Sprite iconSprite = isUnlocked ? levelItemUI.m_spriteUnlock : levelItemUI.m_spriteLocked;       
	        levelItemUI.m_spriteRenderer.sprite = iconSprite;
	       
	        Material nameMaterial = isUnlocked ? levelItemUI.m_materialLevelNameUnlock : levelItemUI.m_materialLevelNameLock;
	        levelItemUI.m_levelNameRenderer.fontSharedMaterial = nameMaterial;

	        // Switched on again each call, because a previous call may have hidden the container.
	        levelItemUI.m_starContainer.SetActive(true);
	        if (isUnlocked) 
	        {
	            if (info.m_status.m_highestStars > 0)
	            {
	                SetupStar(levelItemUI, info.m_status.m_highestStars);
	            }
	            else
	            {
	                levelItemUI.m_starContainer.SetActive(false);
	            }
	        }
	        else
	        {
	            SetupStarStatusByCount(levelItemUI, 0);
	        }

	        // The label shows the level name number whether the level is locked or not.
	        levelItemUI.m_levelNameRenderer.text = levelItemUI.m_mapLevelItem.m_levelName.ToString();
	    }

	    /// <summary>
	    /// Every branch, including the default reached with the 0 that SetupDefaultUI passes, gives
	    /// all three renderers the locked star sprite; slot activity is not changed.
	    /// </summary>
	    private static void  SetupStarStatusByCount(UIMapLevelItem levelItemUI, int count)
	    {
	        switch (count)
	        {
	            case 1:
	            {
	                levelItemUI.m_starRendererLeft.sprite = levelItemUI.m_spriteStarLock;
	                levelItemUI.m_starRendererMiddle.sprite = levelItemUI.m_spriteStarLock;
	                levelItemUI.m_starRendererRight.sprite = levelItemUI.m_spriteStarLock;

	            }
	                break;
	            case 2:
	            {
	                levelItemUI.m_starRendererLeft.sprite = levelItemUI.m_spriteStarLock;
	                levelItemUI.m_starRendererMiddle.sprite = levelItemUI.m_spriteStarLock;
	                levelItemUI.m_starRendererRight.sprite = levelItemUI.m_spriteStarLock;
	                break;
	            }
	            case 3:
	            {
	                Sprite sprite = levelItemUI.m_spriteStarLock;
	                levelItemUI.m_starRendererLeft.sprite = sprite;
	                levelItemUI.m_starRendererMiddle.sprite = sprite;
	                levelItemUI.m_starRendererRight.sprite = sprite;
	            }
	                break;
	            default:
	            {
	                Sprite sprite = levelItemUI.m_spriteStarLock;
	                levelItemUI.m_starRendererLeft.sprite = sprite;
	                levelItemUI.m_starRendererMiddle.sprite = sprite;
	                levelItemUI.m_starRendererRight.sprite = sprite;
	            }
	                break;
	        }
	    }

	    /// <summary>
	    /// Turns on as many star slots as the count, from the left, for counts 1 to 3 (the others
	    /// off); any other count leaves slot activity unchanged.
	    /// </summary>
	    private static void  SetupStar(UIMapLevelItem levelItemUI, int starCount)
	    {
	        if (starCount == 1)
	        {
	            levelItemUI.m_starRendererMiddle.gameObject.SetActive(false);
	            levelItemUI.m_starRendererLeft.gameObject.SetActive(true);
	            levelItemUI.m_starRendererRight.gameObject.SetActive(false);
	           
	        }
	        else if (starCount == 2)
	        {
	            levelItemUI.m_starRendererLeft.gameObject.SetActive(true);
	            levelItemUI.m_starRendererMiddle.gameObject.SetActive(true);
	            levelItemUI.m_starRendererRight.gameObject.SetActive(false);
	        }
	        else if (starCount == 3)
	        {
	            levelItemUI.m_starRendererLeft.gameObject.SetActive(true);
	            levelItemUI.m_starRendererMiddle.gameObject.SetActive(true);
	            levelItemUI.m_starRendererRight.gameObject.SetActive(true);
	        }
	    }
	}
}
