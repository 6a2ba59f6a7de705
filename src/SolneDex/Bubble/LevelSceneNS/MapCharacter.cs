/*
 * Places the map character on a level item, either at once or by a tween, and exposes m_isMoving
 * so callers can wait for a walk to end. The target is the item's world position turned into map
 * content local space with z set to 0.
 */
using UnityEngine;
using DG.Tweening;
using SolneDex.Bubble.LevelSceneNS.Map;

namespace SolneDex.Bubble.LevelSceneNS
{
	public class MapCharacter : MonoBehaviour
	{
	    public UIMapCharacter m_uiCharacter;
	    private MapEpisodeManager m_episodeManager;
	    private MapLevelItem m_currentLevelItem;
	    private MapContent m_mapContent;
	    [SerializeField]
	    private int m_testLevelOfPos;
	    void Start()
	    {
	        m_episodeManager = this.FindObjectOfTypeInCache<MapEpisodeManager>();
	        m_mapContent = this.FindObjectOfTypeInCache<MapContent>();
	        m_isMoving = false;
	    }
	    public bool m_isMoving{ get; private set;}
	    public void SpawnCharacterAt(int levelName)
	    {
	        m_currentLevelItem = null;
	        // A positive serialized test level overrides the requested one.
	        levelName = m_testLevelOfPos>0?m_testLevelOfPos:levelName;
	        m_uiCharacter.gameObject.SetActive(true);
	        MoveCharacterToLevel(levelName,true);
	    }

	    public void MoveCharacterToLevel(int levelName, bool instant)
	    {
	        MapLevelItem mapLevelItem = m_episodeManager.GetMapLevelItem(levelName);
	        Vector3 pos = m_mapContent.m_cacheTr.InverseTransformPoint(mapLevelItem.m_cacheTr.position);
	        pos.z = 0;
	        MapLevelItem from = m_currentLevelItem;
	        m_currentLevelItem = mapLevelItem;
	        if (instant)
	        {
	            m_uiCharacter.transform.localPosition = pos;
	        }
	        else
	        {
	            m_isMoving = true;
	            // SetSpeedBased turns the 1 into a speed in units per second, so longer walks take
	            // longer; m_isMoving clears when the tween completes.
	            m_uiCharacter.transform.DOLocalMove(pos, 1).SetSpeedBased().SetEase(Ease.OutBack).OnComplete(()=>
	            {
	                m_isMoving = false;
	            });
	        }
	    }
	}
}
