// The play scene as Unity loads it: the camera, the scene's managers, the board's roots, and one bubble controller per bubble type with its parts and graphic.
using System;
using System.Collections.Generic;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.BubbleCtrl;
using UnityEngine;

namespace Example
{
    public static class PlayScene
    {
        public static void Build()
        {
            // The project's layer matrix: falling bubbles (layer 9) pass the board's (layer 10).
            Physics2D.IgnoreLayerCollision(9, 10);
            var camera = new GameObject("GameCamera", typeof(Camera));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            new GameObject("GamePlayScene", typeof(GamePlayScene), typeof(PlaySceneSettings), typeof(GameApp));

            var env = new GameObject("GameEnv", typeof(GameEnv)).GetComponent<GameEnv>();
            env.m_rotationObjectTr = Child(env.transform, "Rotation").transform;
            env.bubblesObjectTr = Child(env.m_rotationObjectTr, "Bubbles").transform;
            env.m_hangRootTr = Child(env.transform, "Hang").transform;
            env.m_effectRootTr = Child(env.transform, "Effects").transform;
            env.m_particleRootTr = Child(env.transform, "Particles").transform;
            env.m_objectRootTr = Child(env.transform, "Objects").transform;
            env.m_targetObjectTr = Child(env.transform, "Target").transform;

            var level = new GameObject("GameLevel", typeof(GameLevel)).GetComponent<GameLevel>();
            level.Set("m_bubbleEntityDataList", new List<BubbleEntityData> { Footprint(BubbleType.Type.Grid3AnimalBubble, 3), Footprint(BubbleType.Type.Grid7AnimalBubble, 7) });
            foreach (var manager in new[] { typeof(GridSpaceVisibilityManager), typeof(BubbleTracker), typeof(BubbleManager), typeof(BubbleFinder), typeof(LevelModifyManager),
                typeof(LevelScroll), typeof(BubbleShooterManager), typeof(BubbleAnimationManager), typeof(GamePlayUIManager) })
            {
                new GameObject(manager.Name, manager);
            }

            var factory = new GameObject("BubbleFactory", typeof(BubbleFactory), typeof(GamePlayResource));
            var art = factory.GetComponent<GamePlayResource>();
            foreach (var field in typeof(GamePlayResource).GetFields())
            {
                if (field.FieldType == typeof(Sprite))
                {
                    field.SetValue(art, Art(field.Name.Substring(2)));
                }
            }
            art.m_colorSpriteList = new List<Sprite>();
            foreach (BubbleColor.Color color in Enum.GetValues(typeof(BubbleColor.Color)))
            {
                if (color != BubbleColor.Color.None)
                {
                    art.m_colorSpriteList.Add(Art(color.ToString()));
                }
            }
            factory.GetComponent<BubbleFactory>().m_attachedAnimalEntityPrefab = EngineHost.Prefab("AttachedAnimal", typeof(AttachedAnimalEntity)).GetComponent<AttachedAnimalEntity>();
            foreach (var spine in new[] { PrefabName.SpineMouse, PrefabName.SpineRabbit, PrefabName.SpineOwl })
            {
                EngineHost.RegisterResource("PrefabRoot/" + spine, EngineHost.Prefab(spine.ToString(), typeof(SpineEntity)));
            }

            var controllers = new GameObject("BubbleControllerManager", typeof(BubbleControllerManager)).transform;
            var graph = Graphic<RegularBubbleGraph>("BubbleGraph");
            var shieldGraph = Graphic<BubbleGraphic_DragonShield>("DragonShieldGraph");
            shieldGraph.m_shieldColorRenderer = Child(shieldGraph.m_rootObjectTr, "Shield", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            shieldGraph.m_dragonContainerTr = Child(shieldGraph.m_rootObjectTr, "Dragon").transform;
            foreach (var shield in new[] { "red", "blue", "yellow", "green", "purple" })
            {
                shieldGraph.Set("m_shieldSprite_" + shield, Art("Shield_" + shield));
            }

            Controller(controllers, BubbleType.Type.RegularBubble, graph, 1, typeof(BubbleCtrl_RegularBubble), typeof(BubbleCtrl_SimpleLayout), typeof(BubbleCtrl_TintColor),
                typeof(BubbleCtrl_RescuedAttachedAnimal));
            Simple(controllers, BubbleType.Type.EmptyBubble, graph, art.m_emptyBubbleSprite, 1, typeof(BubbleCtrl_AnimalOnHit), typeof(BubbleCtrl_RescuedAttachedAnimal));
            Simple(controllers, BubbleType.Type.Award3Bubble, graph, Art("Award3"), 1, typeof(BubbleCtrl_EffectOnHit));
            Simple(controllers, BubbleType.Type.BombBubble, graph, Art("Bomb"), 1, typeof(BubbleCtrl_EffectOnPlayerBubbleAttached));
            Simple(controllers, BubbleType.Type.SmallBombBubble, graph, art.m_smallBombSprite, 1, typeof(BubbleCtrl_EffectOnPlayerBubbleAttached));
            Simple(controllers, BubbleType.Type.FireBubble, graph, Art("Fire"), 1, typeof(BubbleCtrl_EffectOnHit));
            Simple(controllers, BubbleType.Type.LightBubble, graph, art.m_lightSprite, 1, typeof(BubbleCtrl_EffectOnHit));
            Simple(controllers, BubbleType.Type.BlackHoleBubble, graph, art.m_blackHoleSprite, 3, typeof(BubbleCtrl_AbsorbBubble));
            Simple(controllers, BubbleType.Type.GhostBubble, graph, art.m_ghostSprite, 1);
            Controller(controllers, BubbleType.Type.DragonShieldBubble, shieldGraph, 1, typeof(BubbleCtrl_ChameleonBubbleColor), typeof(BubbleCtrl_SimpleLayout), typeof(BubbleCtrl_DragonHit));
            Simple(controllers, BubbleType.Type.WindMillBubble, graph, Art("WindMill"), 1, typeof(BubbleCtrl_Animation_Animator)).m_recordVisibleBubble = true;
            Animal(controllers, BubbleType.Type.Grid1AnimalBubble, graph, PrefabName.SpineMouse, Art("Grid1Animal"), BubbleGroupPatternType.None);
            Animal(controllers, BubbleType.Type.Grid3AnimalBubble, graph, PrefabName.SpineRabbit, art.m_t3BubbleSprite, BubbleGroupPatternType.Grid3);
            Animal(controllers, BubbleType.Type.Grid7AnimalBubble, graph, PrefabName.SpineOwl, art.m_t7BubbleSprite, BubbleGroupPatternType.Grid7);
            Controller(controllers, BubbleType.Type.ChameleonBubble, graph, 1, typeof(BubbleCtrl_ChameleonBubbleColor), typeof(BubbleCtrl_SimpleLayout));
            Controller(controllers, BubbleType.Type.ColorRemoverBubble, graph, 1, typeof(BubbleCtrl_ChameleonBubbleColor), typeof(BubbleCtrl_SimpleLayout),
                typeof(BubbleCtrl_ColorRemoverOnHit));
            var generator = Controller(controllers, BubbleType.Type.GeneratorBubble, graph, 1, typeof(BubbleCtrl_GeneratorBubble), typeof(BubbleCtrl_SimpleLayout))
                .GetComponent<BubbleCtrl_GeneratorBubble>();
            for (int state = 1; state <= 3; ++state)
            {
                generator.Set("m_spriteState" + state, Art("GeneratorState" + state));
            }
            Controller(controllers, BubbleType.Type.WoodBubble, graph, 2, typeof(BubbleCtrl_StateListPaint), typeof(BubbleCtrl_SimpleLayout), typeof(BubbleCtrl_ReduceHitPointOnHit))
                .GetComponent<BubbleCtrl_StateListPaint>().m_states = new[] { art.m_damagedWoodSprite, art.m_woodSprite };
            Controller(controllers, BubbleType.Type.GoldenStoneBubble, graph, 3, typeof(BubbleCtrl_StateListPaint), typeof(BubbleCtrl_SimpleLayout),
                typeof(BubbleCtrl_ReduceHitPointOnRemoveNeighbour)).GetComponent<BubbleCtrl_StateListPaint>().m_states = new[] { art.m_goldenStoneSprite1, art.m_goldenStoneSprite2, art.m_goldenStoneSprite3 };
        }

        /// <summary>A blank 1x1 image, named after what it stands for.</summary>
        private static Sprite Art(string name)
        {
            return Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f), 64f);
        }

        private static GameObject Child(Transform parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent, false);
            return go;
        }

        private static BubbleEntityData Footprint(BubbleType.Type type, int cells)
        {
            return new BubbleEntityData().Set("_bubbleType", type).Set("bodyPointIndex", cells);
        }

        /// <summary>A bubble graphic prefab: the sprite and its overlay (ice, cloud, ...) under a root that layout scales, and the collider.</summary>
        private static T Graphic<T>(string name) where T : BubbleGraphic
        {
            var graphic = EngineHost.Prefab(name, typeof(T), typeof(Animator)).GetComponent<T>();
            graphic.m_animator = graphic.GetComponent<Animator>();
            graphic.m_animator.enabled = false;
            graphic.m_rootObjectTr = Child(graphic.transform, "Root").transform;
            graphic.m_spriteRender = Child(graphic.m_rootObjectTr, "Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            graphic.m_iceOrCoverSpriteRender = Child(graphic.m_rootObjectTr, "Overlay", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            graphic.m_colliderGameObject = Child(graphic.transform, "Collider", typeof(CircleCollider2D));
            graphic.m_colliderGameObject.GetComponent<CircleCollider2D>().radius = 0.25f;
            return graphic;
        }

        private static GameObject Controller(Transform parent, BubbleType.Type type, BubbleGraphic graphic, int hitCount, params Type[] parts)
        {
            var go = Child(parent, type.ToString(), typeof(BubbleController));
            var controller = go.GetComponent<BubbleController>().Set("_bubbleType", type);
            controller.m_bubbleGraphPrefab = graphic;
            controller.m_defaultHitCount = hitCount;
            foreach (var part in parts)
            {
                go.AddComponent(part);
            }
            return go;
        }

        private static BubbleController Simple(Transform parent, BubbleType.Type type, BubbleGraphic graphic, Sprite sprite, int hitCount, params Type[] parts)
        {
            var go = Controller(parent, type, graphic, hitCount, parts);
            go.AddComponent<BubbleCtrl_SimplePaint>().Set("m_sprite", sprite);
            go.AddComponent<BubbleCtrl_SimpleLayout>();
            return go.GetComponent<BubbleController>();
        }

        private static void Animal(Transform parent, BubbleType.Type type, BubbleGraphic graphic, PrefabName spine, Sprite cell, BubbleGroupPatternType pattern)
        {
            var go = Controller(parent, type, graphic, 1, typeof(BubbleCtrl_LayoutAnimalBubble), typeof(BubbleCtrl_RescuedAnimal), typeof(BubbleCtrl_AnimalOnHit));
            go.GetComponent<BubbleController>().Set("_groupPatternType", pattern);
            go.AddComponent<BubbleCtrl_PaintAnimalBubble>().Set("m_spineName", spine).Set("m_gridSprite", cell);
        }
    }
}
