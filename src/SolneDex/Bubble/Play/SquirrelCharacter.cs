/*
 * Drives the squirrel shooter's Spine animations and the skin that shows the colour of the next
 * bubble. Start subscribes to game start, scene layout, super mode and game result events, hooks
 * the animation end callback, and sets the mix times and the idle loop. A shot plays the shoot
 * animation and queues idle; when the shoot animation ends, the skin is cleared if the queue count
 * is 1, the shoot-complete event fires, and in super mode a happy animation is added on track 1. A
 * win or loss replaces track 0 with a looping win or fail animation.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class SquirrelCharacter : MainCharacter
    {
        public SkeletonAnimation m_animation = null;

        [SpineSkin]
        public string m_defaultSkinName = "";

        [SpineAnimation]
        public string m_idleAnimationName = "";

        [SpineAnimation]
        public string m_shootAnimationName = "";

        [SpineAnimation]
        public string m_happyAnimationName = "";

        [SpineAnimation]
        public string m_winAnimationName = "";

        [SpineAnimation]
        public string m_failedAnimationName = "";

        [SpineBone]
        public string m_bubbleBone;

        [SpineSlot]
        public string m_bubbleSlotName;

        /// <summary>
        /// Reference size of the bubble drawn on the bubble bone; ReSizeBubbleSize divides the grid
        /// cell diameter by it to get the bone scale.
        /// </summary>
        [SerializeField]
        public Vector2 m_bubbleSize = new Vector2(0.78f, 0.78f);

        private BubbleShooterManager m_bubbleShooterManager;

        private string m_curSkinName;

        private bool m_isSuperMode;

        private Slot m_bubbleSlot;

        //泡泡中点在松鼠图片中的点到松鼠图片中点的距离，这个是写死的，参考UIPlace---图片是固定的
        [SerializeField]
        private float m_throwBallDistance = 1.6217f;

        private void Start()
        {
            CurrentEventManager.Subscribe<SolneDex.Bubble.Play.Event.OnGameStartEvent>(OnGameStart);
            CurrentEventManager.Subscribe<SolneDex.Bubble.Play.Event.OnSceneLayoutFinishEvent>(OnSceneLayoutFinish);

            GameEvent.m_onSuperModeEvent += OnSuperModeChanged;
            CachedMonoBehavior<GameState>.Instance.m_resultTypeChangedEvent += OnGameStateChanged;
            m_bubbleShooterManager = GamePlayScene.Instance.bubbleShooter;
            // Start must run before any shot or skin change, because m_bubbleShooterManager and
            // the bubble slot are set here and used by the completion and skin code.
            m_animation.state.End += OnAnimationComplete;
            InitSpineAnimState();
        }

        private void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<SolneDex.Bubble.Play.Event.OnGameStartEvent>(OnGameStart);
            CurrentEventManager.Unsubscribe<SolneDex.Bubble.Play.Event.OnSceneLayoutFinishEvent>(OnSceneLayoutFinish);
            GameEvent.m_onSuperModeEvent -= OnSuperModeChanged;
        }

        private void InitSpineAnimState()
        {
            m_bubbleSlot = m_animation.Skeleton.FindSlot(m_bubbleSlotName);
            // Shoot to idle mixes in zero seconds so the character snaps back; most other pairs
            // blend over 0.06 s, and happy to shoot uses 0.01 s so a shot cuts into the happy
            // animation almost at once.
            m_animation.state.Data.SetMix(m_shootAnimationName, m_idleAnimationName, 0f);
            m_animation.state.Data.SetMix(m_idleAnimationName, m_shootAnimationName, 0.06f);
            m_animation.state.Data.SetMix(m_idleAnimationName, m_happyAnimationName, 0.06f);
            m_animation.state.Data.SetMix(m_idleAnimationName, m_winAnimationName, 0.06f);
            m_animation.state.Data.SetMix(m_idleAnimationName, m_failedAnimationName, 0.06f);
            m_animation.state.Data.SetMix(m_happyAnimationName, m_winAnimationName, 0.06f);
            m_animation.state.Data.SetMix(m_happyAnimationName, m_idleAnimationName, 0.06f);
            m_animation.state.Data.SetMix(m_happyAnimationName, m_shootAnimationName, 0.01f);
            m_animation.state.SetAnimation(0, m_idleAnimationName, true);
        }

        private void OnSuperModeChanged(bool isSuperMode, bool lastIsSuperMode, int count)
        {
            m_isSuperMode = isSuperMode;
        }

        private void OnGameStart(SolneDex.Bubble.Play.Event.OnGameStartEvent e)
        {
            ReSizeBubbleSize();
            // All tracks are cleared so a win, fail or happy animation from the previous round
            // does not stay.
            m_animation.state.ClearTracks();
            m_animation.state.SetAnimation(0, m_idleAnimationName, true);
        }

        private void OnGameStateChanged(GameResultType lastState, GameResultType curState)
        {
            if (curState == GameResultType.Win)
            {
                // Track 1 holds the happy animation added in super mode; clearing it keeps it from
                // playing over the result animation.
                m_animation.state.ClearTrack(1);
                m_animation.state.SetAnimation(0, m_winAnimationName, true);
            }
            else if (curState == GameResultType.Lost)
            {
                m_animation.state.ClearTrack(1);
                m_animation.state.SetAnimation(0, m_failedAnimationName, true);
            }
        }

        private string ConvertBubbleColorToSkin(BubbleColor.Color color)
        {
            // Colours without a case, such as None, fall back to the default skin, for which
            // SetBubbleSkine hides the bubble slot.
            var skinName = m_defaultSkinName;
            switch (color)
            {
                case BubbleColor.Color.Blue:
                    skinName = "blue";
                    break;

                case BubbleColor.Color.Pink:
                    skinName = "cyan";
                    break;

                case BubbleColor.Color.Green:
                    skinName = "green";
                    break;

                case BubbleColor.Color.Red:
                    skinName = "red";
                    break;

                case BubbleColor.Color.Orange:
                    skinName = "orange";
                    break;

                case BubbleColor.Color.Purple:
                    skinName = "purple";
                    break;

                case BubbleColor.Color.Yellow:
                    skinName = "indigo";
                    break;
            }
            return skinName;
        }

        #region Place

        private void OnSceneLayoutFinish(SolneDex.Bubble.Play.Event.OnSceneLayoutFinishEvent e)
        {
            ReMovePlace();
        }

        #endregion

        /// <summary>
        /// 发射器的发射动作
        /// </summary>
        public override void PlayShooterAnim()
        {
            // reset skill animation
            m_animation.Skeleton.SetSlotsToSetupPose();
            // A non-looping shoot followed by a looping idle queued with zero delay, so idle
            // starts as soon as the shoot ends.
            m_animation.state.SetAnimation(0, m_shootAnimationName, false);
            m_animation.state.AddAnimation(0, m_idleAnimationName, true, 0);
        }

        private void OnAnimationComplete(AnimationState state, int trackIndex)
        {
            // This handler runs for the end event of every track, so both the track index and the
            // animation name are checked.
            string animationName = state.GetCurrent(trackIndex).animation.name;
            if (trackIndex == 0 && animationName == m_shootAnimationName)
            {
                var count = m_bubbleShooterManager.GetBubbleQueueCount();
                // When the queue count is 1 the skin is set to None, which maps to the default
                // skin and hides the bubble slot.
                if (count == 1)
                {
                    var mainCharacter = this.FindObjectOfTypeInCache<MainCharacter>();
                    if (mainCharacter != null)
                    {
                        mainCharacter.SetBubbleSkine(BubbleColor.Color.None);
                    }
                }
                if (m_onShootCompleteEvent != null)
                {
                    m_onShootCompleteEvent();
                }
                if (m_isSuperMode)
                {
                    m_animation.state.AddAnimation(1, m_happyAnimationName, false, 0);
                }
            }
        }

        public override void SetBubbleSkine(BubbleColor.Color color)
        {
            var skinName = ConvertBubbleColorToSkin(color);
            // An unchanged skin returns at once, so repeating the same colour does no Spine work;
            // the stored name is only updated after the result check passes.
            if (skinName == m_curSkinName)
            {
                return;
            }

            //只有平局情况下需要换肤
            var result = CachedMonoBehavior<GameState>.Instance.m_resultType;
            if (result == GameResultType.Win || result == GameResultType.Lost)
            {
                return;
            }
            m_animation.Skeleton.SetSkin(skinName);
            if (skinName == m_defaultSkinName)
            {
                // Alpha 0 hides the bubble image for the default skin; any coloured skin makes it
                // fully opaque.
                m_bubbleSlot.A = 0;
            }
            else
            {
                m_bubbleSlot.A = 1.0f;
            }
            m_curSkinName = skinName;
        }

        /// <summary>
        /// 更改为新的发射器，除了泡泡长大之外，发射器的位置不变，根据泡泡偏移量计算位置
        /// </summary>
        private void ReMovePlace()
        {
            Vector3 characterPosition = m_animation.transform.position;
            Vector3 turretPosition = GamePlayScene.Instance.bubbleShooter.m_bubbleTurret.transform.position;
            // Puts the throw point over the turret: x = turret x − m_throwBallDistance × scale x;
            // e.g. turret at 0, distance 1.6217 and scale 1 give −1.6217, with y and z kept.
            float x = turretPosition.x - m_throwBallDistance * m_animation.transform.localScale.x;
            m_animation.transform.position = new Vector3(x, characterPosition.y, characterPosition.z);
        }

        /// <summary>
        /// 改变大小
        /// </summary>
        private void ReSizeBubbleSize()
        {
            GameLevel gameLevel = CachedMonoBehavior<GameLevel>.Instance;
            float defaultBallDiameter = gameLevel.m_bubbleCellRadius * 2f;
            float defaultBallShowDiameter = defaultBallDiameter * 1f;

            Bone bubbleBone = m_animation.Skeleton.FindBone(m_bubbleBone);
            float x = defaultBallShowDiameter / m_bubbleSize.x;
            float y = defaultBallShowDiameter / m_bubbleSize.y;
            // The smaller ratio is used so the bubble fits the cell on both axes; e.g. cell radius
            // 0.39 gives diameter 0.78, and with a size of 0.78 × 0.78 the scale is 1.
            float scale = Mathf.Min(x, y);
            bubbleBone.ScaleX = scale;
            bubbleBone.ScaleY = scale;
        }
    }

    #region support class

    public static class StatisticHelper
    {
        public static int GetAnimalCount()
        {
            // Requires a BubbleTracker to be found in the cache.
            var tracker = GameApp.FindObjectOfTypeInCache<BubbleTracker>();
            return tracker.m_animalBubbleList.Count;
        }
    }

    #endregion support class
}
