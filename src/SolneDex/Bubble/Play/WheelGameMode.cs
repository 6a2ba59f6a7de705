/*
 * Runs a game mode where shots spin the bubble grid around a pivot. Each shot adds angular
 * velocity from the torque of its impact. FixedUpdate then decays that velocity and turns the
 * rotation rigidbody by it. The pivot goes to the level before its data loads. At game start,
 * scrolling is turned off and the rotation resets.
 */
using System;

using UnityEngine;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Event;

namespace SolneDex.Bubble.Play
{
	public class WheelGameMode : GameMode
	{
		public float angularVelocity;
		private Rigidbody2D m_rotaterRigidBody;
		public float angularDamping = 2.0f;
		/// <summary>
		/// Raised after each physics step that turns the wheel.
		/// </summary>
		public event Action m_onLevelRotationEvent;

		public override GameModeType m_modeType
		{
			get {
				return GameModeType.WHEEL;
			}
		}

		private HexPoint GetPivotPoint()
		{
			var pivotPoint = PlaySceneSettings.Instance.levelDefinition.pivotPoint;
			// The level definition stores the pivot in offset coordinates, which are converted
			// here to a hex cell.
			return GameUtil.OffsetPointToHexPoint(
				pivotPoint.x, pivotPoint.y);
		}

		protected override void OnBeforeLoadLevelData(OnBeforeLoadLevelDataEvent e)
		{
			base.OnBeforeLoadLevelData(e);

			HexPoint hexPoint = GetPivotPoint();
			
			GameLevel level = m_playScene.m_gameLevel;
			level.SetWheelPivot(hexPoint);
		}	

		protected override void OnGameStart(OnGameStartEvent e)
		{
			base.OnGameStart(e);

			HexPoint hexPoint = GetPivotPoint();
			
			GameLevel level = m_playScene.m_gameLevel;
			GridSpaceDef spaceDef = level.m_levelData.GetItem(hexPoint);
			
			PlaySceneSettings.Instance.IsLevelCanScroll = false;
			m_rotaterRigidBody = m_playScene.m_gameEnv.m_rotationRigidBody;

			m_gamePlayTarget.SetupTarget();

			angularVelocity = 0.0f;
			// Zeroes the spin and the angle so every game starts with the wheel unturned.
			m_rotaterRigidBody.rotation = 0.0f;
		}

		protected override void Start()
		{
			base.Start();

			m_playScene.m_gameLevel.m_roofCanBounce = true;
		}
		
		protected override void CreateGameTarget()
		{
			base.CreateGameTarget();

			var targetTr = m_playScene.m_gameEnv.m_targetObjectTr;
			// Replaces the target set by the base class with a SaveGhostGameTarget on the target
			// object.
			m_gamePlayTarget = targetTr.gameObject.AddComponent<SaveGhostGameTarget>();
		}
		
	    protected override void OnApplyForce(BubbleEntity bubble, Vector2 velocity)
        {
			base.OnApplyForce(bubble, velocity);

            Vector2 pivotPosition = m_playScene.m_gameEnv.m_rotationObjectTr.position;
			Vector2 bubblePosition = bubble.m_bubbleGraphic.m_cachedTr.position;

			Vector2 dirRadius = (bubblePosition - pivotPosition);
			// The z of the cross product of radius and velocity is the 2D torque, r.x*v.y -
			// r.y*v.x, e.g. r (1,0) and v (0,2) give 2, so the spin grows by 20 counterclockwise.
			angularVelocity += Vector3.Cross(dirRadius, velocity).z * 10.0f;
        }

		protected override void FixedUpdate()
		{
			base.FixedUpdate();

			if (m_gameState.m_state != GameState.State.Running)
				return;
			
			// Below 0.1 the wheel stops moving, but the small leftover value is kept.
			if (Mathf.Abs(angularVelocity) <= 0.1f)
				return;

            // Decays the spin each step, e.g. with a 0.02 step and damping 2 the factor is 1/1.04,
            // about 0.96.
            angularVelocity *= 
                (1.0f / (1.0f + Time.fixedDeltaTime * angularDamping));

            // Rigidbody2D rotation is in degrees, so the spin is in degrees per second.
            m_rotaterRigidBody.MoveRotation(
                m_rotaterRigidBody.rotation + Time.fixedDeltaTime * angularVelocity);

			if (m_onLevelRotationEvent != null)
			{
				m_onLevelRotationEvent();
			}
		}
	}
}
