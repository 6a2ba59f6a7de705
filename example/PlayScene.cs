// The play scene as Unity loads it: the cameras, the scene's managers, the board's roots,
// the shooter, walls and buckets, the handlers and logic, the in-game UI, the pooled prefabs, and one bubble controller per bubble type.
using System;
using System.Collections.Generic;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.BubbleCtrl;
using SolneDex.Bubble.Play.Handler;
using SolneDex.Bubble.Play.Logic;
using SolneDex.Bubble.Widget;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SceneManager = SolneDex.UI.SceneManager;

namespace Example
{
    /// <summary>
    /// Builds the "GamePlay" scene that Boot registers; unlike MapScene it keeps nothing between
    /// calls, so every build makes its prefabs and resources again, while the two layer-collision
    /// settings are global to Physics2D.
    /// </summary>
    public static class PlayScene
    {
        /// <summary>Builds the scene for the level SceneManager hands on; without one, only the board (no game mode starts).</summary>
        public static void Build()
        {
            // The project's layer matrix: falling bubbles (layer 9) pass the board's (layer 10).
            Physics2D.IgnoreLayerCollision(9, BubbleLayer.Attached);
            // The roof (layer 11) is for shots, which meet it in their own flight: falling bubbles pass it, as those above a scrolled view must.
            Physics2D.IgnoreLayerCollision(9, 11);
            // Tagged MainCamera so Camera.main finds it; at z -10, looking along +z, it sees the
            // board at z 0.
            var camera = new GameObject("GameCamera", typeof(Camera));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            Popups.AddUI();
            // The scene's nine core components all sit on one object.
            var scene = new GameObject("GamePlayScene", typeof(GamePlayScene), typeof(PlaySceneSettings), typeof(GameApp), typeof(GameState),
                typeof(ComboTracker), typeof(BubbleScoreManager), typeof(BubbleFountain), typeof(BubblePunishment), typeof(GamePlayDebug));
            // The `as` cast gives null when SceneManager holds no play settings or some other
            // kind; then the target falls back to Collection, and so the buckets are built rather
            // than the floor.
            var settings = SceneManager.Instance.m_sceneSettings as GamPlaySettings;
            var target = settings != null ? settings.m_levelDefinition.m_targetType : TargetType.Collection;

            var env = new GameObject("GameEnv", typeof(GameEnv)).GetComponent<GameEnv>();
            // The board hangs under a Rotation object with a Rigidbody2D, so turning that body
            // turns every bubble with it; Commands reads this body's rotation as the wheel's
            // angle.
            env.m_rotationObjectTr = Child(env.transform, "Rotation", typeof(Rigidbody2D)).transform;
            env.m_rotationRigidBody = env.m_rotationObjectTr.GetComponent<Rigidbody2D>();
            // Kinematic, so gravity and collisions do not move the board.
            env.m_rotationRigidBody.isKinematic = true;
            // Bubbles sit under Rotation; Commands.Cell maps board-local points through this
            // transform, so cell positions follow a rotated wheel.
            env.bubblesObjectTr = Child(env.m_rotationObjectTr, "Bubbles").transform;
            // The other roots hang straight under GameEnv and do not turn with the board.
            env.m_hangRootTr = Child(env.transform, "Hang").transform;
            env.m_effectRootTr = Child(env.transform, "Effects").transform;
            env.m_particleRootTr = Child(env.transform, "Particles").transform;
            env.m_objectRootTr = Child(env.transform, "Objects").transform;
            env.m_targetObjectTr = Child(env.transform, "Target").transform;

            var level = new GameObject("GameLevel", typeof(GameLevel)).GetComponent<GameLevel>();
            // Footprint data for the two multi-cell animals, given 3 and 7 to match their Grid3
            // and Grid7 patterns.
            level.Set("m_bubbleEntityDataList", new List<BubbleEntityData> { Footprint(BubbleType.Type.Grid3AnimalBubble, 3), Footprint(BubbleType.Type.Grid7AnimalBubble, 7) });
            foreach (var manager in new[] { typeof(GridSpaceVisibilityManager), typeof(BubbleTracker), typeof(BubbleManager), typeof(BubbleFinder), typeof(LevelModifyManager),
                typeof(LevelScroll), typeof(BubbleAnimationManager), typeof(ShooterIndicator) })
            {
                // Each manager gets its own root object, named after its type.
                new GameObject(manager.Name, manager);
            }
            var logic = new GameObject("Logic", typeof(LogicManager)).transform;
            foreach (var part in new[] { typeof(GameLogicStart), typeof(GameLogicWin), typeof(GameLogicLose) })
            {
                // The start, win and lose logic become children of the LogicManager's object.
                Child(logic, part.Name, part);
            }
            var handlers = new GameObject("Handlers");
            // The parent carries the "Handlers" tag, and the five handlers are its children.
            handlers.tag = "Handlers";
            foreach (var handler in new[] { typeof(PlayerBubbleHandler), typeof(BubbleEffectHandler), typeof(PunishmentHandler), typeof(WindMillHandler), typeof(LevelUpdateHandler) })
            {
                Child(handlers.transform, handler.Name, handler);
            }
            Shooter();
            Walls();
            // Only SaveGhost levels get the floor; every other target type, including the
            // null-settings fallback, gets the five buckets.
            if (target == TargetType.SaveGhost)
            {
                Floor();
            }
            else
            {
                Buckets();
            }
            // The dragonflies' manager goes under GameEnv, not under the rotating board.
            Gadgets(env.transform);
            // Registered straight by its resource path rather than through Pooled, which takes a
            // PrefabName.
            EngineHost.RegisterResource("PrefabRoot/MagicBottle", EngineHost.Prefab("MagicBottle", typeof(MagicBottleDaemon)));
            Background();
            InGameUI();
            Pooled(PrefabName.PointForce, typeof(PointForceEntity));
            var score = Pooled(PrefabName.BubbleScore, typeof(BubbleScoreEntity));
            // Both score popups get a TextMeshPro child as their label.
            score.GetComponent<BubbleScoreEntity>().m_label = Text(score.transform);
            score = Pooled(PrefabName.BucketScore, typeof(BucketScoreEntity));
            score.GetComponent<BucketScoreEntity>().m_label = Text(score.transform);
            Pooled(PrefabName.Particle_Bubble_Burst, typeof(ParticleEntity));
            var collection = Pooled(PrefabName.Particle_Bucket_Collection, typeof(ParticleEntity), typeof(ParticleSystem));
            // The collection effect's particle list holds just its own ParticleSystem.
            collection.GetComponent<ParticleEntity>().m_particles = new[] { collection.GetComponent<ParticleSystem>() };
            // The two award prefabs share one effect component and differ only by name.
            Pooled(PrefabName.VisualEffect_Award, typeof(Award10BubbleVisualEffect));
            Pooled(PrefabName.VisualEffect_Award10, typeof(Award10BubbleVisualEffect));
            Pooled(PrefabName.VisualEffect_Lightning, typeof(LightningVisualEffect));
            Pooled(PrefabName.AlphaPlane, typeof(AlphaPlane));
            // Only the base entity component, with no effect of its own.
            Pooled(PrefabName.AwardEffect, typeof(SolneDex.EntityBase));

            var factory = new GameObject("BubbleFactory", typeof(BubbleFactory), typeof(GamePlayResource));
            var art = factory.GetComponent<GamePlayResource>();
            // Every public Sprite field of GamePlayResource gets a blank sprite named after the
            // field less its first two characters, e.g. m_woodSprite becomes "woodSprite".
            foreach (var field in typeof(GamePlayResource).GetFields())
            {
                if (field.FieldType == typeof(Sprite))
                {
                    field.SetValue(art, Art(field.Name.Substring(2)));
                }
            }
            // One sprite per colour in enum order, skipping None.
            art.m_colorSpriteList = new List<Sprite>();
            foreach (BubbleColor.Color color in Enum.GetValues(typeof(BubbleColor.Color)))
            {
                if (color != BubbleColor.Color.None)
                {
                    art.m_colorSpriteList.Add(Art(color.ToString()));
                }
            }
            // A freed animal falls into the buckets.
            var animal = EngineHost.Prefab("AttachedAnimal", typeof(AttachedAnimalEntity), typeof(Rigidbody2D), typeof(DespawnOnCollect));
            // The freed animal's collider is on layer 9, so the collision rule set at the top lets
            // it fall through the board and the roof; radius 0.25 matches a bubble's.
            var animalCollider = Child(animal.transform, "Collider", typeof(CircleCollider2D));
            animalCollider.layer = 9;
            animalCollider.GetComponent<CircleCollider2D>().radius = 0.25f;
            factory.GetComponent<BubbleFactory>().m_attachedAnimalEntityPrefab = animal.GetComponent<AttachedAnimalEntity>();
            foreach (var spine in new[] { PrefabName.SpineMouse, PrefabName.SpineRabbit, PrefabName.SpineOwl })
            {
                // Each animal's Spine prefab is registered under PrefabRoot/ with the PrefabName
                // as its name.
                EngineHost.RegisterResource("PrefabRoot/" + spine, EngineHost.Prefab(spine.ToString(), typeof(SpineEntity)));
            }

            var controllers = new GameObject("BubbleControllerManager", typeof(BubbleControllerManager)).transform;
            // Most controllers share the regular graphic; only the dragon shield has its own.
            var graph = Graphic<RegularBubbleGraph>("BubbleGraph");
            var shieldGraph = Graphic<BubbleGraphic_DragonShield>("DragonShieldGraph");
            // Shield and dragon go under Root, so the layout's scaling of Root applies to them
            // too.
            shieldGraph.m_shieldColorRenderer = Child(shieldGraph.m_rootObjectTr, "Shield", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            shieldGraph.m_dragonContainerTr = Child(shieldGraph.m_rootObjectTr, "Dragon").transform;
            foreach (var shield in new[] { "red", "blue", "yellow", "green", "purple" })
            {
                // Five shield sprites, one per colour name, for m_shieldSprite_red and its
                // siblings.
                shieldGraph.Set("m_shieldSprite_" + shield, Art("Shield_" + shield));
            }

            // The default hit counts set here are what Commands.CellCode compares against: a
            // bubble whose m_hitCount differs from its type's default gets the number appended to
            // its code.
            Controller(controllers, BubbleType.Type.RegularBubble, graph, 1, typeof(BubbleCtrl_RegularBubble), typeof(BubbleCtrl_SimpleLayout), typeof(BubbleCtrl_TintColor),
                typeof(BubbleCtrl_RescuedAttachedAnimal));
            // Simple adds a SimplePaint with the given sprite and a SimpleLayout to the listed
            // parts.
            Simple(controllers, BubbleType.Type.EmptyBubble, graph, art.m_emptyBubbleSprite, 1, typeof(BubbleCtrl_AnimalOnHit), typeof(BubbleCtrl_RescuedAttachedAnimal));
            Simple(controllers, BubbleType.Type.Award3Bubble, graph, Art("Award3"), 1, typeof(BubbleCtrl_EffectOnHit));
            Simple(controllers, BubbleType.Type.BombBubble, graph, Art("Bomb"), 1, typeof(BubbleCtrl_EffectOnPlayerBubbleAttached));
            Simple(controllers, BubbleType.Type.SmallBombBubble, graph, art.m_smallBombSprite, 1, typeof(BubbleCtrl_EffectOnPlayerBubbleAttached));
            Simple(controllers, BubbleType.Type.FireBubble, graph, Art("Fire"), 1, typeof(BubbleCtrl_EffectOnHit));
            Simple(controllers, BubbleType.Type.LightBubble, graph, art.m_lightSprite, 1, typeof(BubbleCtrl_EffectOnHit));
            // The black hole is the only simple bubble with a default hit count of 3.
            Simple(controllers, BubbleType.Type.BlackHoleBubble, graph, art.m_blackHoleSprite, 3, typeof(BubbleCtrl_AbsorbBubble));
            // Ghost bubbles get only paint and layout, with no extra behaviour parts.
            Simple(controllers, BubbleType.Type.GhostBubble, graph, art.m_ghostSprite, 1);
            Controller(controllers, BubbleType.Type.DragonShieldBubble, shieldGraph, 1, typeof(BubbleCtrl_ChameleonBubbleColor), typeof(BubbleCtrl_SimpleLayout), typeof(BubbleCtrl_DragonHit));
            // Simple returns the BubbleController, so the windmill's flag can be set on it in the
            // same statement.
            Simple(controllers, BubbleType.Type.WindMillBubble, graph, Art("WindMill"), 1, typeof(BubbleCtrl_Animation_Animator)).m_recordVisibleBubble = true;
            // The three animals differ by Spine prefab, cell sprite and group pattern; Grid1 has
            // none.
            Animal(controllers, BubbleType.Type.Grid1AnimalBubble, graph, PrefabName.SpineMouse, Art("Grid1Animal"), BubbleGroupPatternType.None);
            Animal(controllers, BubbleType.Type.Grid3AnimalBubble, graph, PrefabName.SpineRabbit, art.m_t3BubbleSprite, BubbleGroupPatternType.Grid3);
            Animal(controllers, BubbleType.Type.Grid7AnimalBubble, graph, PrefabName.SpineOwl, art.m_t7BubbleSprite, BubbleGroupPatternType.Grid7);
            Controller(controllers, BubbleType.Type.ChameleonBubble, graph, 1, typeof(BubbleCtrl_ChameleonBubbleColor), typeof(BubbleCtrl_SimpleLayout));
            Controller(controllers, BubbleType.Type.ColorRemoverBubble, graph, 1, typeof(BubbleCtrl_ChameleonBubbleColor), typeof(BubbleCtrl_SimpleLayout),
                typeof(BubbleCtrl_ColorRemoverOnHit));
            // The generator gets three state sprites, GeneratorState1 to GeneratorState3.
            var generator = Controller(controllers, BubbleType.Type.GeneratorBubble, graph, 1, typeof(BubbleCtrl_GeneratorBubble), typeof(BubbleCtrl_SimpleLayout))
                .GetComponent<BubbleCtrl_GeneratorBubble>();
            for (int state = 1; state <= 3; ++state)
            {
                generator.Set("m_spriteState" + state, Art("GeneratorState" + state));
            }
            // Wood takes two hits, and its two state sprites list the damaged one first.
            Controller(controllers, BubbleType.Type.WoodBubble, graph, 2, typeof(BubbleCtrl_StateListPaint), typeof(BubbleCtrl_SimpleLayout), typeof(BubbleCtrl_ReduceHitPointOnHit))
                .GetComponent<BubbleCtrl_StateListPaint>().m_states = new[] { art.m_damagedWoodSprite, art.m_woodSprite };
            // Golden stone takes three hits, with one sprite per state, numbered 1 to 3.
            Controller(controllers, BubbleType.Type.GoldenStoneBubble, graph, 3, typeof(BubbleCtrl_StateListPaint), typeof(BubbleCtrl_SimpleLayout),
                typeof(BubbleCtrl_ReduceHitPointOnRemoveNeighbour)).GetComponent<BubbleCtrl_StateListPaint>().m_states = new[] { art.m_goldenStoneSprite1, art.m_goldenStoneSprite2, art.m_goldenStoneSprite3 };
        }

        /// <summary>A blank image, named after what it stands for, a unit square unless sized.</summary>
        private static Sprite Art(string name, float width = 1f, float height = 1f)
        {
            // At 64 pixels per unit the sprite measures width by height units; the turret's 0.9 by
            // 0.8 covers 57.6 by 51.2 pixels.
            return Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0f, 0f, 64f * width, 64f * height), new Vector2(0.5f, 0.5f), 64f);
        }

        /// <summary>The shooter: the turret with the queue's count and the two ammo slots (the second beside it, where a tap swaps).</summary>
        private static void Shooter()
        {
            var shooter = new GameObject("Shooter", typeof(BubbleShooterManager)).GetComponent<BubbleShooterManager>();
            var turret = Child(shooter.transform, "Turret", typeof(BubbleTurret), typeof(SpriteRenderer));
            turret.GetComponent<SpriteRenderer>().sprite = Art("Turret", 0.9f, 0.8f);
            shooter.m_bubbleTurret = turret.GetComponent<BubbleTurret>();
            shooter.m_bubbleTurret.m_spriteRenderer = turret.GetComponent<SpriteRenderer>();
            shooter.m_queueCountLabel = Text(turret.transform);
            // Two ammo slots under the turret, Slot1 at index 0 and Slot2 at index 1.
            shooter.m_slots = Array.ConvertAll(new[] { "Slot1", "Slot2" }, slot => Child(turret.transform, slot, typeof(BubbleAmmoSlot)).GetComponent<BubbleAmmoSlot>());
            // The second slot sits 0.8 left and 0.25 below the turret; the swap command taps its
            // position.
            shooter.m_slots[1].transform.localPosition = new Vector3(-0.8f, -0.25f, 0f);
            var hint = Child(shooter.m_slots[1].transform, "SwapHint", typeof(SwapHintAnim), typeof(Animation));
            // The swap hint's Animation sits on the second slot's child, so it plays where a tap
            // swaps.
            shooter.m_swapHint = hint.GetComponent<SwapHintAnim>().Set("m_animation", hint.GetComponent<Animation>());
            // The squirrel beside the turret: its skins are the bubbles' colours ("default" holds none).
            var squirrel = Child(shooter.transform, "Squirrel", typeof(SquirrelCharacter), typeof(SkeletonAnimation)).GetComponent<SquirrelCharacter>();
            // The shooter is at the origin, so this world position also puts the squirrel down and
            // to the left of the turret.
            squirrel.transform.position = new Vector3(-1.6f, -4f, 0f);
            squirrel.m_animation = squirrel.GetComponent<SkeletonAnimation>();
            // The animation names the squirrel plays for idle, shooting, happy, win and loss.
            squirrel.m_defaultSkinName = "default";
            squirrel.m_idleAnimationName = "idle";
            squirrel.m_shootAnimationName = "shoot";
            squirrel.m_happyAnimationName = "happy";
            squirrel.m_winAnimationName = "win";
            squirrel.m_failedAnimationName = "lost";
            // The held bubble's bone and its slot are both named "bubble".
            squirrel.m_bubbleBone = squirrel.m_bubbleSlotName = "bubble";
            shooter.m_character = squirrel;
        }

        /// <summary>The dragonflies that fly in beside the turret; falling bubbles bounce off them.</summary>
        private static void Gadgets(Transform env)
        {
            // The side padding leaves a falling bubble room to pass between a dragonfly and the wall.
            Child(env, "Gadgets", typeof(BubbleGadgetManager)).GetComponent<BubbleGadgetManager>().Set("m_gadagePrefabName", PrefabName.DragonFly)
                .rightLeftPadding = 0.9f;
            // The dragonfly is pooled like the other effects; its kinematic body keeps gravity
            // from pulling it, and its collider of radius 0.3 is what falling bubbles bounce off.
            var fly = Pooled(PrefabName.DragonFly, typeof(DragonFlyEntity), typeof(SkeletonAnimation), typeof(Rigidbody2D), typeof(CircleCollider2D));
            fly.GetComponent<Rigidbody2D>().isKinematic = true;
            fly.GetComponent<CircleCollider2D>().radius = 0.3f;
            // Its Spine animation, rigidbody and three animation names are wired by field name.
            fly.GetComponent<DragonFlyEntity>().Set("skeletonAnimation", fly.GetComponent<SkeletonAnimation>()).Set("_rigidBody", fly.GetComponent<Rigidbody2D>())
                .Set("flyAnimation", "fly").Set("idleAnimation", "blink").Set("collisionAnimation", "hit");
        }

        /// <summary>The side walls bounce shots; the top one stands for the roof.</summary>
        private static void Walls()
        {
            var walls = new GameObject("EnvCollider", typeof(EnvColliderManager)).GetComponent<EnvColliderManager>();
            // Both side walls are vertical edges 12 units tall, from y -6 to 6 in their own local
            // space.
            walls.leftWall = Wall(walls.transform, "LeftWall", true, new Vector2(0f, -6f), new Vector2(0f, 6f));
            walls.rightWall = Wall(walls.transform, "RightWall", true, new Vector2(0f, -6f), new Vector2(0f, 6f));
            // The top edge is 6 units wide and does not bounce; on layer 11, falling bubbles pass
            // it.
            walls.topWall = Wall(walls.transform, "TopWall", false, new Vector2(-3f, 0f), new Vector2(3f, 0f));
            walls.topWall.gameObject.layer = 11;
        }

        private static WallEntity Wall(Transform parent, string name, bool canBounce, Vector2 from, Vector2 to)
        {
            var wall = Child(parent, name, typeof(WallEntity), typeof(EdgeCollider2D), typeof(WallColliderProxy));
            wall.GetComponent<EdgeCollider2D>().points = new[] { from, to };
            // Each wall gets its bounce flag, its edge collider and the bubble-hit sound.
            return wall.GetComponent<WallEntity>().Set("_canBounce", canBounce).Set("_edgeCollider2D", wall.GetComponent<EdgeCollider2D>())
                .Set("_bounceSoundType", SfxSoundType.Sfx_Bubble_Hit);
        }

        /// <summary>Five buckets across the bottom, worth 10 times 1, 3, 5, 3 and 1; their solid rims part them, so a bubble falls into one.</summary>
        private static void Buckets()
        {
            var manager = new GameObject("Buckets", typeof(BucketCollectorManager)).GetComponent<BucketCollectorManager>();
            // The row of buckets sits 4.5 units below the centre.
            manager.transform.position = new Vector3(0f, -4.5f, 0f);
            manager.m_scoreIndicatorMaxTimeout = 3;
            var indicator = Child(manager.transform, "ScoreIndicator");
            // The score indicator starts hidden and is handed to the manager.
            indicator.SetActive(false);
            manager.Set("m_scoreIndicatorGO", indicator);
            // One multiplier per bucket, left to right; with base score 10 the buckets pay 10, 30,
            // 50, 30 and 10.
            int[] multiply = { 1, 3, 5, 3, 1 };
            for (int i = 0; i < multiply.Length; ++i)
            {
                var bucket = Child(manager.transform, "Bucket" + (i + 1), typeof(BubbleCollector), typeof(BoxCollider2D), typeof(EdgeCollider2D));
                // A U-shaped rim: down the left side, across the bottom and up the right, 1.125
                // wide and 0.6 tall.
                bucket.GetComponent<EdgeCollider2D>().points = new[] { new Vector2(-0.5625f, 0.3f), new Vector2(-0.5625f, -0.3f), new Vector2(0.5625f, -0.3f), new Vector2(0.5625f, 0.3f) };
                // x = (i - 2) * 1.125 gives -2.25, -1.125, 0, 1.125 and 2.25; at 1.125 wide the
                // buckets meet rim to rim across -2.8125 to 2.8125.
                bucket.transform.localPosition = new Vector3((i - 2) * 1.125f, 0f, 0f);
                Child(bucket.transform, "bucket", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art("Bucket", 1.125f, 0.6f);
                var trigger = bucket.GetComponent<BoxCollider2D>();
                // The trigger is 0.625 wide inside a 1.125 bucket, leaving 0.25 on each side, the
                // same as a bubble's collider radius.
                trigger.isTrigger = true;
                // The trigger keeps a bubble's width inside the rims, so a bubble pressed onto a rim by others never reaches two.
                trigger.size = new Vector2(0.625f, 0.6f);
                var spawn = Child(bucket.transform, "ScoreSpawn");
                // Score popups spawn 0.6 above the bucket's centre.
                spawn.transform.localPosition = new Vector3(0f, 0.6f, 0f);
                // Bounce and plop both use the bubble-hit sound.
                bucket.GetComponent<BubbleCollector>().Set("_scoreSpawnPoint", spawn).Set("_baseScore", 10).Set("_multiply", multiply[i])
                    .Set("_indicatorScore", Text(bucket.transform)).Set("_bounceSoundType", SfxSoundType.Sfx_Bubble_Hit).Set("_plopSoundType", SfxSoundType.Sfx_Bubble_Hit);
            }
        }

        /// <summary>The wheel's levels catch the falling bubbles on a floor across the bottom instead of buckets, each for a flat score.</summary>
        private static void Floor()
        {
            var floor = new GameObject("Floor", typeof(SimpleBubbleCollectorManager), typeof(BoxCollider2D));
            // The floor trigger spans x -10 to 10 and y -5.5 to -4.5.
            floor.transform.position = new Vector3(0f, -5f, 0f);
            var trigger = floor.GetComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(20f, 1f);
        }

        private static void Background()
        {
            var background = new GameObject("Background", typeof(SpriteRenderer), typeof(FX_Fire), typeof(GamePlayBackground));
            var left = Child(background.transform, "LeftTrans", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            var right = Child(background.transform, "RightTrans", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            // Both transition edges share one 1 by 10 unit sprite.
            left.sprite = right.sprite = Art("Trans", 1f, 10f);
            // Both episode backgrounds use the same file name.
            background.GetComponent<GamePlayBackground>().Set("m_episodeFileName", new[] { "bg.png", "bg.png" }).Set("_leftTransRender", left).Set("_rightTransRender", right);
        }

        /// <summary>The in-game UI: the top bar (score, progress with three stars, target, pause) and the bottom bar with the boosters.</summary>
        private static void InGameUI()
        {
            var canvas = new GameObject("GameCanvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
            var up = Popups.Node(canvas, "BarUp", typeof(UIInGameTopBar));
            // The bars are tagged barUp and barDown.
            up.tag = "barUp";
            var bar = up.GetComponent<UIInGameTopBar>();
            bar.m_labelScore = Popups.Node(up, "Score", typeof(UIScore)).GetComponent<UIScore>();
            bar.m_labelScore.Set("m_scoreText", Popups.Label(bar.m_labelScore.gameObject, "Score"));
            bar.m_progressBar = Popups.Node(up, "Progress", typeof(UIProgressBar)).GetComponent<UIProgressBar>();
            bar.m_progressBar.Set("m_fill", Popups.Node(bar.m_progressBar.gameObject, "Fill").transform);
            for (int i = 1; i <= 3; ++i)
            {
                var star = Popups.Node(bar.m_progressBar.gameObject, "Star" + i, typeof(StarProgressBarStar), typeof(Image)).GetComponent<StarProgressBarStar>();
                star.m_starImage = star.GetComponent<Image>();
                // The three stars join starsList in order, Star1 first.
                bar.m_progressBar.starsList.Add(star);
            }
            bar.m_UItarget = Popups.Node(up, "Target", typeof(UIGameTarget)).GetComponent<UIGameTarget>();
            var icon = Popups.Node(bar.m_UItarget.gameObject, "Icon");
            // The target icon is offset to (-250, 590) inside its parent.
            icon.transform.localPosition = new Vector3(-250f, 590f, 0f);
            bar.m_UItarget.Set("m_iconTr", icon.transform).Set("m_countText", Popups.Label(bar.m_UItarget.gameObject, "Target"));
            bar.m_pauseButton = Popups.Button(up, "Pause");
            var down = Popups.Node(canvas, "BarDown", typeof(BoosterBarManager));
            down.tag = "barDown";
            var boosters = down.GetComponent<BoosterBarManager>();
            boosters.m_barRoot = Popups.Node(down, "Boosters");
            // A single booster button, named after the MagicBottle item; Commands lists boosters
            // by these button names.
            boosters.m_boosterButtons = new[] { Popups.Button(boosters.m_barRoot, GameItem.Type.MagicBottle.ToString()) };
            // The UI manager gets the top bar and the game canvas.
            new GameObject("GamePlayUIManager", typeof(GamePlayUIManager)).GetComponent<GamePlayUIManager>().Set("_topBar", bar).Set("_canvas", canvas.GetComponent<Canvas>());
        }

        /// <summary>A pooled prefab, as Resources/PrefabRoot/ holds it.</summary>
        private static GameObject Pooled(PrefabName name, params Type[] components)
        {
            var prefab = EngineHost.Prefab(name.ToString(), components);
            // Registered under PrefabRoot/ plus the prefab's name, the path the pools load from.
            EngineHost.RegisterResource("PrefabRoot/" + name, prefab);
            return prefab;
        }

        private static TextMeshPro Text(Transform parent)
        {
            // A TextMeshPro child named "Label".
            return Child(parent, "Label", typeof(TextMeshPro)).GetComponent<TextMeshPro>();
        }

        private static GameObject Child(Transform parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            // With worldPositionStays false the child keeps its zero local position, so it starts
            // at its parent's origin.
            go.transform.SetParent(parent, false);
            return go;
        }

        private static BubbleEntityData Footprint(BubbleType.Type type, int cells)
        {
            // Type and cell count go in by field name.
            return new BubbleEntityData().Set("_bubbleType", type).Set("bodyPointIndex", cells);
        }

        /// <summary>A bubble graphic prefab: the sprite and its overlay (ice, cloud, ...) under a root that layout scales, and the collider.</summary>
        private static T Graphic<T>(string name) where T : BubbleGraphic
        {
            var graphic = EngineHost.Prefab(name, typeof(T), typeof(Animator), typeof(CollectableBubble)).GetComponent<T>();
            graphic.m_animator = graphic.GetComponent<Animator>();
            // The Animator is off by default.
            graphic.m_animator.enabled = false;
            // Sprite and overlay sit under Root, so scaling Root scales the picture.
            graphic.m_rootObjectTr = Child(graphic.transform, "Root").transform;
            graphic.m_spriteRender = Child(graphic.m_rootObjectTr, "Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            graphic.m_iceOrCoverSpriteRender = Child(graphic.m_rootObjectTr, "Overlay", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            // The collider sits beside Root, not under it, so Root's scaling does not change the
            // 0.25 radius.
            graphic.m_colliderGameObject = Child(graphic.transform, "Collider", typeof(CircleCollider2D));
            graphic.m_colliderGameObject.GetComponent<CircleCollider2D>().radius = 0.25f;
            return graphic;
        }

        private static GameObject Controller(Transform parent, BubbleType.Type type, BubbleGraphic graphic, int hitCount, params Type[] parts)
        {
            // Each controller is a child named after its bubble type.
            var go = Child(parent, type.ToString(), typeof(BubbleController));
            var controller = go.GetComponent<BubbleController>().Set("_bubbleType", type);
            controller.m_bubbleGraphPrefab = graphic;
            // The graphic prefab and the default hit count go on every controller.
            controller.m_defaultHitCount = hitCount;
            foreach (var part in parts)
            {
                // Parts are added in the order given.
                go.AddComponent(part);
            }
            return go;
        }

        private static BubbleController Simple(Transform parent, BubbleType.Type type, BubbleGraphic graphic, Sprite sprite, int hitCount, params Type[] parts)
        {
            var go = Controller(parent, type, graphic, hitCount, parts);
            // Paint and layout go after the listed parts.
            go.AddComponent<BubbleCtrl_SimplePaint>().Set("m_sprite", sprite);
            go.AddComponent<BubbleCtrl_SimpleLayout>();
            return go.GetComponent<BubbleController>();
        }

        private static void Animal(Transform parent, BubbleType.Type type, BubbleGraphic graphic, PrefabName spine, Sprite cell, BubbleGroupPatternType pattern)
        {
            // Animals always get a default hit count of 1 and the animal layout instead of
            // SimpleLayout.
            var go = Controller(parent, type, graphic, 1, typeof(BubbleCtrl_LayoutAnimalBubble), typeof(BubbleCtrl_RescuedAnimal), typeof(BubbleCtrl_AnimalOnHit));
            go.GetComponent<BubbleController>().Set("_groupPatternType", pattern);
            // The paint gets the Spine prefab name and the cell sprite.
            go.AddComponent<BubbleCtrl_PaintAnimalBubble>().Set("m_spineName", spine).Set("m_gridSprite", cell);
        }
    }
}
