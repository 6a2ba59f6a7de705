/*
 * Draws an on-screen debug panel that shows counters for bubbles, combos and collection, along
 * with the level's bubble list size. It also has buttons to switch quality levels and to unlock
 * items for the player. The panel reads the GamePlayScene instance cached at Start each frame. It
 * shows the live values only while the game state is Running.
 */
using System;

using UnityEngine;

using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Dialog;

namespace SolneDex.Bubble.Play
{
	public class GamePlayDebug : MonoBehaviour 
	{
		GamePlayScene gamePlay;

		void Start () 
		{
			gamePlay = GamePlayScene.Instance;
		}

		/// <summary>
		/// Unlocks five item types on the cached Player; it is reached only from the panel button.
		/// </summary>
		void UnlockAllGameItem()
	    {
	        var player = ObjectExtension.FindObjectOfTypeInCache<Player>(this);
	        player.UnlockItem(GameItem.Type.Award10);
	        player.UnlockItem(GameItem.Type.BombBubble);
	        player.UnlockItem(GameItem.Type.FireBubble);
	        player.UnlockItem(GameItem.Type.Shield);
	        player.UnlockItem(GameItem.Type.RainbowBuble);
	    }
		
		public void OnGUI()
		{
	        var state = CachedMonoBehavior<GameState>.Instance;
	        var isStarted = state.m_state == GameState.State.Running;
	        // Panel is 220 pixels wide along the left edge, with a 5-pixel margin on every side.
	        GUILayout.BeginArea(new Rect(5, 5, 220, Screen.height - 10), string.Empty, "Box");

	        GUILayout.Label("isStarted = " + isStarted);
	        if (!isStarted)
	        {
	            // The area must be closed before returning early, or the GUILayout begin/end pairs
	            // would not match.
	            GUILayout.EndArea();
	            return;
	        }
	        

	        float stockCount = gamePlay.bubbleTracker.m_stockBubbleCount;
	        GUILayout.Label("stockcount = " + stockCount);
	        
	        float comboCount = gamePlay.comboTracker.m_comboCount;
	        GUILayout.Label("comboCount = " + comboCount);

	        var target = gamePlay.m_gameMode.m_gamePlayTarget;

	        // Collection count exists only on CollectionGameTarget; other targets skip that label.
	        var cTarget = target as CollectionGameTarget;

	        if (cTarget != null)
	        {
	            var cCount = cTarget.m_collectionCount;
	            GUILayout.Label("collection count = " + cCount);
	        }
	        
	        
	        var bubbleLists = gamePlay.m_gameLevel.m_bubbleLists;
	        GUILayout.Label("bubble logic count " + bubbleLists.Count);

	        int qualitylevel = QualitySettings.GetQualityLevel();
	        GUILayout.Label("QualityLevel is " + qualitylevel);
	        var names = QualitySettings.names;
	        GUILayout.BeginVertical();
	        // One button per quality level name; clicking applies that level by its index.
	        for (int i = 0; i < names.Length; i ++)
	        {
	        if (GUILayout.Button(names[i]))
	          {
	            // The second argument also applies the costly setting changes straight away.
	            QualitySettings.SetQualityLevel(i, true);
	          }
	        }   
	        GUILayout.EndVertical();

	        if(GUILayout.Button("Unlock All GameItem"))
	        {
	            UnlockAllGameItem();
	        }

	        GUILayout.EndArea();
		}
	}
}
