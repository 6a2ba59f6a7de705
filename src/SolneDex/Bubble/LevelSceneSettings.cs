/*
 * Settings saying whether the scene came from gameplay, its result, menu quit and level.
 */
using UnityEngine;
using SolneDex.UI;

namespace SolneDex.Bubble
{
	public class LevelSceneSettings : SceneSettings
	{
	    public bool m_isFromGamePlay;
	    public GameResultType m_resultType;
	    public bool m_isQuitFromMenu;
	    public int m_levelName;
	}
}
