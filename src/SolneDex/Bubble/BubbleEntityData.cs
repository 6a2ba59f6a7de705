/*
 * An asset holding the fixed settings of one bubble kind, all exposed read-only. These are its
 * type and colour, the ammo, shootable and shake flags, its height bounds, default health,
 * invincibility and inventory sprite. bodyPointIndex picks which shared hex-offset footprint the
 * bubble covers, of 1, 3 or 7 cells.
 */
using System;
using UnityEngine.Serialization;
using UnityEngine;

namespace SolneDex.Bubble
{
	public class BubbleEntityData : ScriptableObject
	{
		#region FIXED_BODY

		/// <summary>
		/// Footprints are offsets from the bubble's own cell; these static arrays are shared by
		/// every asset, so writing into a returned array changes it for all.
		/// </summary>
		private static readonly HexPoint[] fixedBodyPoint1 = new[]{HexPoint.Zero};

		/// <summary>
		/// The centre cell plus the cells to its south-west and south-east.
		/// </summary>
		private static readonly HexPoint[] fixedBodyPoint3 = new[]{ HexPoint.Zero, HexPoint.SouthWest, HexPoint.SouthEast };

		/// <summary>
		/// The centre cell and all six of its hex neighbours.
		/// </summary>
		private static readonly HexPoint[] fixedBodyPoint7 = new[]{ HexPoint.Zero, HexPoint.West, HexPoint.SouthWest, HexPoint.SouthEast, HexPoint.East, HexPoint.NorthEast, HexPoint.NorthWest };

		#endregion

		[SerializeField]
		private BubbleType.Type _bubbleType;
		[SerializeField]
		private BubbleColor.Color _bubbleColor;
		[SerializeField]
		private Color _realColor;
		//是否是特殊子弹
		[SerializeField]
		private bool _isSpecialAmmo;
		[SerializeField]
		private bool _shootable;
		//子弹是否可以视觉影响周围的视觉效果
		[SerializeField]
		private bool _canShakeByHit;
		/// <summary>
		/// Only 1, 3 or 7 select a footprint; any other value makes getFixedBodyPoint return null.
		/// </summary>
		[SerializeField]
		private int bodyPointIndex;
		[SerializeField]
		private Vector2 _heightBounds;
	
		[SerializeField]
		private int _defaultHealth;
		[SerializeField]
		private bool _invincible;
		[SerializeField]
		private Sprite _inventorySprite;

		public BubbleType.Type bubbleType { get { return _bubbleType; }}
		public BubbleColor.Color bubbleColor { get { return _bubbleColor; }}
		public Color realColor { get { return _realColor; } }
		public bool IsSpecialAmmo { get { return _isSpecialAmmo; } }

		public bool shootable { get { return _shootable; } }
		public bool canShakeByHit{ get { return _canShakeByHit; } }
		public Vector2 HeightBounds { get { return _heightBounds; } }

		internal HexPoint[] getFixedBodyPoint()
		{
			switch (bodyPointIndex)
			{
				case 1:
					return GetFixedBodyPoint1();
				case 3:
					return GetFixedBodyPoint3();
				case 7:
					return GetFixedBodyPoint7();
			}
			return null;
		}

		internal HexPoint[] GetFixedBodyPoint1()
		{
			return fixedBodyPoint1;
		}

		internal HexPoint[] GetFixedBodyPoint3()
		{
			return fixedBodyPoint3;
		}

		internal HexPoint[] GetFixedBodyPoint7()
		{
			return fixedBodyPoint7;
		}

		public int defaultHealth { get { return _defaultHealth; } }
		public bool IsInvincible { get { return _invincible; } }
		public Sprite inventorySprite { get { return _inventorySprite; } }

        public void OnEnable()
        {

        }
    }
}
