/*
 * GameMode for the HIT mode type. During Start it attaches a HitGameTarget to the scene's target
 * object and adds a DragonController. On every game start it enables level scrolling, sets up the
 * target and sets the bubble finder's top search offset to 10.
 */
namespace SolneDex.Bubble.Play
{
    using SolneDex.Bubble.Play.Event;

    public class HitGameMode : GameMode
    {
        public override GameModeType m_modeType
        {
            get { return GameModeType.HIT; }
        }

        protected override void OnGameStart(OnGameStartEvent e)
        {
            // The base reset runs first, so the target is set up after the session state has been
            // cleared.
            base.OnGameStart(e);
            CachedMonoBehavior<PlaySceneSettings>.Instance.IsLevelCanScroll = true;
            m_gamePlayTarget.SetupTarget();
            SetupSearchPoint();
        }

        private void SetupSearchPoint()
        {
            m_playScene.m_bubbleFinder.m_searchTopOffset = 10;
        }

        protected override void Start()
        {
            base.Start();

            m_dragonController = gameObject.AddComponent<DragonController>();
        }

        internal DragonController m_dragonController;

        protected override void CreateGameTarget()
        {
            base.CreateGameTarget();

            var targetTr = m_playScene.m_gameEnv.m_targetObjectTr;

            m_gamePlayTarget = targetTr.gameObject.AddComponent<HitGameTarget>();
        }
    }
}
