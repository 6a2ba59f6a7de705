/*
 * Loads the gameplay background image from streaming assets and fits it to a screen region
 * supplied by events, and it also places the two side transition sprites against the walls. The
 * load starts on the game-loaded event. Layout needs both a sprite and bounds, and these can
 * arrive in either order. _requestLayout remembers that bounds have come, so a sprite that arrives
 * later is laid out at once. The wall setup event runs separately from the image loading.
 */
using System;
using System.IO;

using UnityEngine;

using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Event;

namespace SolneDex.Bubble.Play
{
	public class GamePlayBackground : MonoBehaviour
	{
		/// <summary>
		/// Two file names in the inspector; GetCurFileName picks one by a bit of the level name.
		/// </summary>
		[SerializeField] private string[] m_episodeFileName;
		private Rect   _bounds;
		private SpriteRenderer _spriteRender;
		private bool _requestLayout;
		
		[SerializeField]
		private SpriteRenderer _leftTransRender;
		[SerializeField]
		private SpriteRenderer _rightTransRender;

		public Rect GetBounds()
		{
			return _bounds;
		}
		
		void SetBounds(Rect rect)
		{
			_bounds = rect;
		}
		
		public bool IsBackgroundLoaded()
		{
			return _spriteRender.sprite != null;
		}
		
		void Start () 
		{
			CurrentEventManager.Subscribe<OnGameLoadedEvent>(OnGameLoaded);
			CurrentEventManager.Subscribe<OnSetupGamePlayBackgroundEvent>(OnUpdateBounds);
			CurrentEventManager.Subscribe<OnEnvColliderSetupEvent>(OnEnvColliderSetup);
			// Fire effect stays off until OnSuperModeChanged turns it on.
			GetComponent<FX_Fire>().enabled = false;
		}

		void OnDestroy()
		{
			CurrentEventManager.Unsubscribe<OnGameLoadedEvent>(OnGameLoaded);
			CurrentEventManager.Unsubscribe<OnSetupGamePlayBackgroundEvent>(OnUpdateBounds);
			CurrentEventManager.Unsubscribe<OnEnvColliderSetupEvent>(OnEnvColliderSetup);
		}
	    
	    void OnGameLoaded(OnGameLoadedEvent e)
	    {
			_spriteRender = GetComponent<SpriteRenderer>();
			// Clears any earlier layout request, so bounds must be sent again for this load to be
			// laid out.
			_requestLayout = false;
	        LoadBackground();
	    }

		void OnSuperModeChanged(bool isSuperMode, bool lastIsSuperMode, int count)
		{
			GetComponent<FX_Fire>().enabled = isSuperMode;
		}
		
		string GetBackgroundTexturePath(string fileName)
		{
			string texturePath = Path.Combine(Application.streamingAssetsPath, "GamePlay/BG/");
			texturePath = Path.Combine(texturePath, fileName);
			if(Application.platform != RuntimePlatform.Android)
			{
				texturePath = "file://" + texturePath;
			}
			
			return texturePath;
		}

		void OnUpdateBounds(OnSetupGamePlayBackgroundEvent e)
		{
			// Set even when no sprite exists yet, so LoadBackgroundWithTexture lays out once the
			// texture arrives.
			_requestLayout = true;
			SetBounds(e.region);
			
			if(_spriteRender.sprite != null)
			{
				LayoutBackground();
			}
		}

		void OnEnvColliderSetup(OnEnvColliderSetupEvent e)
		{
			EnvColliderManager instance = EnvColliderManager.Instance;

			float leftWallX = instance.leftWall.transform.position.x;
			float rightWallX = instance.rightWall.transform.position.x;

			Bounds bounds = _leftTransRender.bounds;
			Vector3 position = _leftTransRender.transform.position;
			// Puts the left sprite's centre half its width left of the wall, so with a centred
			// pivot its right edge meets the wall, e.g. wall at -3 and width 2 gives x = -4; the
			// right side mirrors this.
			position.x = leftWallX - bounds.size.x / 2;
			_leftTransRender.transform.position = position;
			Debug.Log("OnEnvColliderSetup, left = " + position);

			Bounds rightBounds = _rightTransRender.bounds;
			Vector3 rightPosition = _rightTransRender.transform.position;
			rightPosition.x = rightWallX + rightBounds.size.x / 2;
			_rightTransRender.transform.position = rightPosition;
			Debug.Log("OnEnvColliderSetup, right = " + rightPosition);

			Debug.Log("OnEnvColliderSetup, left = " + leftWallX + " right = " + rightWallX);
		}

		string GetCurFileName()
		{
			// When bit value 2 of m_levelName is clear, index 1 is used; when it is set, index 0.
			bool isEpisode1 = (ObjectExtension.FindObjectOfTypeInCache<PlaySceneSettings>(this).m_levelName & 2) == 0;
			int tempIndex = isEpisode1 ? 1 : 0;
			string file = m_episodeFileName[tempIndex];
			return GetBackgroundTexturePath(file);
		}
		
	    void LoadBackground()
	    {
	        Texture2D background = 
	            Singleton<TextureManager>.Instance.LoadTexSync( GetCurFileName(), LoadBackgroundWithTexture);

			// A non-null return is applied at once; LoadBackgroundWithTexture is also passed to
			// the call as a callback.
			if(background != null)
			{
				LoadBackgroundWithTexture(background);
			}
	    }

	    void LoadBackgroundWithTexture(Texture2D texture)
	    {
	        Singleton<TextureManager>.Instance.ReleaseTexture(GetCurFileName());

	        Sprite sprite = Sprite.Create(texture, 
	        	new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f));
			_spriteRender.sprite = sprite;

			if(_requestLayout)
			{
				LayoutBackground();
			}
	    }
	    
	    void LayoutBackground()
	    {
	        Bounds spriteBounds = _spriteRender.sprite.bounds;

	        float zpos = transform.localPosition.z;
	        // The image is centred horizontally on x = 0 and vertically on the region, and it
	        // keeps its current depth.
	        Vector3 position = new Vector3(0, _bounds.center.y, zpos);
	        
	        float scalex = _bounds.width  / spriteBounds.size.x;
	        float scaley = _bounds.height / spriteBounds.size.y;
	       
	        // Taking the larger ratio makes the image cover the whole region and overflow on one
	        // axis, e.g. region 10x16 and sprite 5x10 give 2 and 1.6, so scale 2 yields 10x20.
	        float scale = Mathf.Max(scalex, scaley);

	        transform.localPosition = position;
	        transform.localScale = new Vector3(scale, scale, 1);
	    }
	}
}
