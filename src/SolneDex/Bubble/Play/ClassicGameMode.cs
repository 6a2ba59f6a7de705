/*
 * Runs the classic game mode. On start it enables level scrolling and sets up the game target, and
 * before that it adds a target component to the scene's target object, chosen by the level's
 * target type.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class ClassicGameMode : GameMode
    {
        public override GameModeType m_modeType => GameModeType.CLASSIC;

        protected override void OnGameStart(Event.OnGameStartEvent e)
        {
            // Scrolling is enabled and the target set up before base.OnGameStart runs.
            CachedMonoBehavior<PlaySceneSettings>.Instance.IsLevelCanScroll = true;
            m_gamePlayTarget.SetupTarget();
            base.OnGameStart(e);
        }

        /// <summary>
        /// For target types other than SaveAnimal and Collection, the method logs an error and
        /// leaves m_gamePlayTarget unchanged here.
        /// </summary>
        protected override void CreateGameTarget()
        {
            base.CreateGameTarget();

            Transform target = m_playScene.m_gameEnv.m_targetObjectTr;
            TargetType type = this.FindObjectOfTypeInCache<PlaySceneSettings>().levelDefinition.m_targetType;
            if (type == TargetType.SaveAnimal)
            {
                m_gamePlayTarget = target.gameObject.AddComponent<SaveAnimalGameTarget>();
            }
            else if (type == TargetType.Collection)
            {
                m_gamePlayTarget = target.gameObject.AddComponent<CollectionGameTarget>();
            }
            else
            {
                Debug.LogError("No target");
            }
        }
    }
}
