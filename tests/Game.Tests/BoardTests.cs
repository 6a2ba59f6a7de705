/*
 * Tests board behaviour in the GamePlay scene. Load puts a numbered level, optionally edited
 * first, into a freshly loaded scene and keeps it in m_level, and At reads a cell back by its
 * offset coordinates. Many tests call Load several times, so At always reads the level loaded
 * last. Shot builds ammo bubbles under the scene's object root so that they can hit board bubbles
 * directly. Art compares sprites with the scene's GamePlayResource, and AddTarget attaches a
 * CountingTarget that records collections. Timed effects are advanced with EngineHost.Frame,
 * RunFor and RunUntil.
 */
using System.Collections.Generic;
using System.Linq;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BoardTests : TestWorld
    {
        /// <summary>
        /// Set by each Load; At reads through it, so At only works after a Load.
        /// </summary>
        private GameLevel m_level;

        /// <summary>
        /// Looked up on every access rather than cached, so it follows whichever scene Load loaded
        /// last.
        /// </summary>
        private static GamePlayResource Art { get { return Object.FindObjectOfType<GamePlayResource>(); } }

        /// <summary>Loads the play scene and a level into it, with the play area and view the layout gives.</summary>
        private GameLevel Load(int levelName, System.Action<LevelItemFullDefinition> edit = null)
        {
            EngineHost.LoadScene("GamePlay");
            EngineHost.Frame();
            // The edit runs on the definition after LevelManager loads it and before the scene
            // settings take it, so the level is built from the edited grid.
            var settings = new GamPlaySettings { m_levelName = levelName, m_levelDefinition = LevelManager.Instance.LoadLevel(levelName) };
            edit?.Invoke(settings.m_levelDefinition);
            PlaySceneSettings.Instance.UpdateFromSceneSettings(settings);
            m_level = GamePlayScene.Instance.m_gameLevel;
            // Spans x from -2.8125 to 2.8125 and y from -3.4 to 4.6. UpdatePlayArea takes the rect
            // by ref, and whatever it leaves there becomes the visible rect.
            var area = new Rect(-2.8125f, -3.4f, 5.625f, 8f);
            m_level.UpdatePlayArea(ref area);
            GridSpaceVisibilityManager.Instance.m_visibleRect = area;
            m_level.LoadLevel();
            // LoadLevel does not finish at once: the level counts as loaded only after the next
            // frame.
            Assert.False(m_level.m_isLevelLoaded);
            EngineHost.Frame();
            Assert.True(m_level.m_isLevelLoaded);
            return m_level;
        }

        private BubbleEntity At(int x, int y)
        {
            // Converts the offset (column, row) pair to the grid's hex point. The tests expect
            // null for an empty cell, and the same entity from every cell that a multi-cell bubble
            // covers.
            return m_level.m_levelData.GetItem(GameUtil.OffsetPointToHexPoint(x, y)).GetBubbleEntity();
        }

        private static BubbleEntity Shot(BubbleColor.Color color, BubbleType.Type type = BubbleType.Type.RegularBubble)
        {
            var shot = Object.FindObjectOfType<BubbleFactory>().CreateBubbleAmmo(type, color, 0);
            // Passing true keeps the ammo's world position when it moves under the scene's object
            // root.
            shot.m_bubbleGraphic.m_cachedTr.SetParent(GamePlayScene.Instance.m_gameEnv.m_objectRootTr, true);
            return shot;
        }

        private static Sprite SpriteOf(BubbleEntity bubble)
        {
            return bubble.m_bubbleGraphic.m_spriteRender.sprite;
        }

        private static CountingTarget AddTarget()
        {
            return GamePlayScene.Instance.m_gameEnv.m_targetObjectTr.gameObject.AddComponent<CountingTarget>();
        }

        /// <summary>
        /// Counts OnCollectTarget calls, so a test can see how many collections reached the scene's
        /// target object; its type is fixed to SaveAnimal.
        /// </summary>
        private class CountingTarget : BaseGameTarget
        {
            public int m_collected;

            public override TargetType m_type { get { return TargetType.SaveAnimal; } }

            public override void OnCollectTarget()
            {
                ++m_collected;
            }
        }

        [Fact]
        public void ALevelsGridLoadsOntoTheBoardAndIsCleared()
        {
            // Every cell of level 3's definition must match the board: the same type, None where
            // there is no bubble, and the same colour and attribute bits, with the attributes
            // compared as uint.
            var level = Load(3);
            var definition = PlaySceneSettings.Instance.levelDefinition;
            var cells = definition.m_grid.SelectMany(row => row).ToList();
            for (int y = 0; y < definition.m_grid.Length; ++y)
            {
                for (int x = 0; x < definition.m_grid[y].Length; ++x)
                {
                    var cell = definition.m_grid[y][x];
                    var bubble = At(x, y);
                    Assert.Equal(cell.m_type, bubble == null ? BubbleType.Type.None : bubble.m_bubbleType);
                    Assert.True(bubble == null || (cell.m_color, (uint)cell.m_attr) == (bubble.m_bubbleColor, bubble.m_attr));
                }
            }
            var tracker = GamePlayScene.Instance.bubbleTracker;
            // The tracker's counts must agree with the definition: regular bubbles in total, and
            // purple regular ones in stock.
            Assert.Equal(cells.Count(c => c.m_type == BubbleType.Type.RegularBubble), tracker.GetCount(BubbleType.Type.RegularBubble));
            Assert.Equal(cells.Count(c => c.m_type == BubbleType.Type.RegularBubble && c.m_color == BubbleColor.Color.Purple), tracker.GetStockCount(BubbleColor.Color.Purple));
            // Level 3 puts exactly two bubbles on the ice list and one light bubble on the board.
            Assert.Equal(2, level.m_bubbleLists.Count(b => b.m_iceListNode.List != null));
            Assert.Equal(1, tracker.GetCount(BubbleType.Type.LightBubble));
            Assert.Contains("board:\nr r y B y b b S g g\nr y~ y b b g~ g r r .\n", Example.Commands.Show());

            // Only the cells in view have graphics: here the top four rows.
            GridSpaceVisibilityManager.Instance.m_visibleRect = new Rect(-3f, 2.5f, 6f, 3f);
            GridSpaceVisibilityManager.Instance.UpdateVisibility();
            Assert.NotNull(At(0, 3).m_bubbleGraphic);
            Assert.Null(At(0, 4).m_bubbleGraphic);
            // For this rect, 38 grid spaces have UI entries.
            Assert.Equal(38, GridSpaceVisibilityManager.Instance.m_visibleGridSpaceUIList.Count);
            // A bubble whose cell leaves the view while it waits to burst keeps its graphic, and bursts.
            var bursting = At(0, 3);
            bursting.m_destroyReason = BubbleDestroyReasonType.ColorMatch;
            // The burst is scheduled 0.2 s out; the 0.5 s run below passes that point even though
            // the cell has left the view in the meantime.
            Object.FindObjectOfType<BubbleAnimationManager>().ShowMatchAnimation(bursting, 0.2f);
            GridSpaceVisibilityManager.Instance.m_visibleRect = new Rect(-3f, 3f, 6f, 3f);
            GridSpaceVisibilityManager.Instance.UpdateVisibility();
            Assert.False(GridSpaceVisibilityManager.Instance.IsPointVisible(GameUtil.OffsetPointToHexPoint(0, 3)));
            Assert.NotNull(bursting.m_bubbleGraphic);
            EngineHost.RunFor(0.5f);
            Assert.True(bursting.m_isDestroyed);
            Assert.Empty(EngineHost.Exceptions);

            // Tearing the board down must empty everything built from it: the bubble list, the
            // grid rows, the tracker counts and the visible UI list.
            level.DestroyAllBubbles();
            Assert.Empty(level.m_bubbleLists);
            Assert.Equal(0, level.m_levelData.gridList.RowCount);
            Assert.Equal((0, 0), (tracker.GetCount(BubbleType.Type.RegularBubble), tracker.m_stockBubbleCount));
            Assert.Empty(GridSpaceVisibilityManager.Instance.m_visibleGridSpaceUIList);
        }

        [Fact]
        public void ACellNamingNoBubbleTypeIsReportedAndLeftEmpty()
        {
            // Cell (0,0) is given type 50, which has no controller: the error is logged and the
            // cell stays empty, while the neighbour at (1,0) still loads red.
            Load(1, definition => definition.m_grid[0][0].m_type = (BubbleType.Type)50);
            Assert.Contains("Error: Cannot get bubble controller for bubbleType 50", Debug.Messages);
            Assert.Null(At(0, 0));
            Assert.Equal(BubbleColor.Color.Red, At(1, 0).m_bubbleColor);
        }

        [Fact]
        public void EachTypePaintsAndLaysOutItsGraphic()
        {
            Load(7);
            // A graphic's root is scaled to the cell diameter, twice the cell radius, and checked
            // to three decimals.
            float fit = 2 * m_level.m_bubbleCellRadius;
            var red = At(0, 0);
            Assert.Same(Art.GetColorSprite(BubbleColor.Color.Red), SpriteOf(red));
            Assert.Equal(fit, red.m_bubbleGraphic.m_rootObjectTr.localScale.x, 3);
            // ChangeColor repaints at once, with no further call needed.
            red.ChangeColor(BubbleColor.Color.Blue, false);
            Assert.Same(Art.GetColorSprite(BubbleColor.Color.Blue), SpriteOf(red));
            Assert.Same(Art.m_blackHoleSprite, SpriteOf(At(2, 3)));
            Assert.Same(Art.m_emptyBubbleSprite, SpriteOf(At(3, 4)));
            var wood = At(2, 1);
            Assert.Same(Art.m_woodSprite, SpriteOf(wood));
            // PaintBubble reads the hit count, so one recorded hit switches wood to the damaged
            // sprite.
            wood.m_hitCount = 1;
            wood.PaintBubble();
            Assert.Same(Art.m_damagedWoodSprite, SpriteOf(wood));
            Assert.Same(Art.m_goldenStoneSprite3, SpriteOf(At(4, 2)));
            var generator = At(4, 0);
            Assert.Equal("GeneratorState1", SpriteOf(generator).name);
            // A generator's sprite follows its state: GeneratorState1, then GeneratorState2 after
            // one step.
            generator.GeneratorGoToNextState();
            Assert.Equal("GeneratorState2", SpriteOf(generator).name);

            Load(4);
            Assert.Same(Art.GetColorSprite(BubbleColor.Color.Blue), SpriteOf(At(2, 4)));
            var rabbit = At(2, 1);
            // The rabbit bubble covers cells (2,1), (2,2) and (3,2), and each of them returns the
            // same entity.
            Assert.Same(rabbit, At(2, 2));
            Assert.Same(rabbit, At(3, 2));
            Assert.Same(Art.m_t3BubbleSprite, SpriteOf(rabbit));
            Assert.NotNull(rabbit.m_bubbleGraphic.m_spineEntity);
            // The spine animation hangs under the graphic's root, so the root's scale also applies
            // to it.
            Assert.Same(rabbit.m_bubbleGraphic.m_rootObjectTr, rabbit.m_bubbleGraphic.m_spineEntity.m_cachedTr.parent);
            Assert.Equal(fit, rabbit.m_bubbleGraphic.m_rootObjectTr.localScale.x, 3);
            // The graphic stands at the middle of the three cells, below the head's.
            Assert.True(rabbit.m_bubbleGraphic.m_cachedTr.localPosition.y < 0f);

            // A windmill plays its idle animation from the moment its graphic is made.
            Load(6);
            // Level 6 is expected to hold at least one windmill; First throws if there is none.
            Assert.True(m_level.m_bubbleLists.First(b => b.m_bubbleType == BubbleType.Type.WindMillBubble).m_bubbleGraphic.m_animator.enabled);
        }

        [Fact]
        public void HitsAreAbsorbedCountedDownOrSetOffTheBubblesReaction()
        {
            Load(7);
            var hole = At(2, 3);
            var shot = Shot(BubbleColor.Color.Red);
            // The black hole takes the shot and marks it for destruction, so its hit count reads
            // 2. The shot itself is gone after 1.6 s.
            hole.OnHitByPlayerBubble(shot);
            Assert.Equal(2, hole.m_hitCount);
            Assert.True(shot.m_isMarkToDestroy);
            EngineHost.RunFor(1.6f);
            Assert.True(shot.m_isDestroyed);
            hole.OnHitByPlayerBubble(Shot(BubbleColor.Color.Red));
            hole.OnHitByPlayerBubble(Shot(BubbleColor.Color.Red));
            var wood = At(2, 1);
            // Wood takes two hits. Neither it nor the black hole leaves its cell until a frame has
            // passed after the last hit.
            wood.OnHitByPlayerBubble(Shot(BubbleColor.Color.Red));
            Assert.Equal(1, wood.m_hitCount);
            wood.OnHitByPlayerBubble(Shot(BubbleColor.Color.Red));
            EngineHost.Frame();
            Assert.Null(At(2, 3));
            Assert.Null(At(2, 1));

            Load(3);
            var light = At(4, 2);
            // A hit does not fire a light bubble at once: it records that a shot set it off and
            // joins the effect queue as its only entry.
            light.OnHitByPlayerBubble(Shot(BubbleColor.Color.Red));
            Assert.Equal(BubbleEffectTriggerSourceType.HitByShootingBubble, light.m_effectTriggerSourceType);
            Assert.Same(light, m_level.m_gameContext.m_bubbleEffectQueue.Single());

            Load(4);
            var remover = At(4, 5);
            // A fire shot does not set off the remover; a coloured shot sets its target colour to
            // that colour and queues its effect.
            remover.OnHitByPlayerBubble(Shot(BubbleColor.Color.None, BubbleType.Type.FireBubble));
            Assert.True(remover.m_isAlive);
            remover.OnHitByPlayerBubble(Shot(BubbleColor.Color.Yellow));
            Assert.Equal(BubbleColor.Color.Yellow, remover.m_starTargetBubbleColor);
            Assert.Same(remover, m_level.m_gameContext.m_bubbleEffectQueue.Single());

            Load(5);
            var target = AddTarget();
            var shield = At(2, 1);
            // A bare dragon with its own controller is attached to the shield's graphic, which
            // shows the red shield at this point.
            var dragon = new GameObject("Dragon", typeof(DragonActorEntity)).GetComponent<DragonActorEntity>();
            dragon.m_dragonController = new GameObject("Dragons", typeof(DragonController)).GetComponent<DragonController>();
            var shieldGraphic = (BubbleGraphic_DragonShield)shield.m_bubbleGraphic;
            shieldGraphic.AddDragon(dragon);
            Assert.Equal("Shield_red", shieldGraphic.m_shieldColorRenderer.sprite.name);
            // A shot of another colour leaves the shield standing. One of the shield's own colour
            // removes it, detaches the dragon, and counts one collection on the target.
            shield.OnHitByPlayerBubble(Shot(BubbleColor.Color.Blue));
            Assert.True(shield.m_isAlive);
            Assert.True(GamePlayScene.Instance.bubbleTracker.GetStockCount(shield.m_bubbleColor) > 0);
            shield.OnHitByPlayerBubble(Shot(shield.m_bubbleColor));
            Assert.False(shield.m_isAlive);
            Assert.Null(shieldGraphic.m_dragon);
            Assert.Equal(1, target.m_collected);

            Load(8);
            target = AddTarget();
            var carrier = At(1, 0);
            // Hitting the bubble carrying an animal clears its AttachedAnimal flag, counts one
            // collection, and leaves an AttachedAnimalEntity under the hang root.
            carrier.OnHitByPlayerBubble(Shot(BubbleColor.Color.Red));
            Assert.False(carrier.HasAttr(BubbleAttrFlagType.AttachedAnimal));
            Assert.Equal(1, target.m_collected);
            Assert.NotNull(GamePlayScene.Instance.m_gameEnv.m_hangRootTr.GetComponentInChildren<AttachedAnimalEntity>());
        }

        [Fact]
        public void ARemovedNeighbourWearsDownTintsAndUncovers()
        {
            Load(7);
            var stone = At(4, 2);
            var neighbour = At(3, 2);
            // Each removed neighbour adds one hit, and the sprite steps down with the count: two
            // hits show the second golden-stone sprite.
            stone.OnRemoveNeighborBubble(neighbour);
            stone.OnRemoveNeighborBubble(neighbour);
            Assert.Equal(2, stone.m_hitCount);
            Assert.Same(Art.m_goldenStoneSprite2, SpriteOf(stone));
            EngineHost.Frame();
            // The frames between these calls let each step finish; the fourth removal takes the
            // stone off the board.
            stone.OnRemoveNeighborBubble(neighbour);
            EngineHost.Frame();
            stone.OnRemoveNeighborBubble(neighbour);
            EngineHost.Frame();
            Assert.Null(At(4, 2));

            Load(3);
            var tinted = At(3, 5);
            // The tinted bubble starts with no main sprite.
            Assert.Null(SpriteOf(tinted));
            // A fire bubble removed next to it leaves the tint in place. An ordinary neighbour
            // removes the tint and shows the yellow sprite with no overlay.
            tinted.OnRemoveNeighborBubble(Shot(BubbleColor.Color.None, BubbleType.Type.FireBubble));
            Assert.True(tinted.HasAttr(BubbleAttrFlagType.Tint));
            tinted.OnRemoveNeighborBubble(At(5, 5));
            Assert.False(tinted.HasAttr(BubbleAttrFlagType.Tint));
            Assert.Equal(BubbleColor.Color.Yellow, tinted.m_bubbleColor);
            Assert.Same(Art.GetColorSprite(BubbleColor.Color.Yellow), SpriteOf(tinted));
            Assert.False(tinted.m_bubbleGraphic.m_iceOrCoverSpriteRender.enabled);
            // Both covered bubbles start with their main sprite hidden. One neighbour removal
            // clears all their attribute bits and shows the sprite again.
            foreach (var covered in new[] { At(1, 1), At(1, 3) })
            {
                Assert.False(covered.m_bubbleGraphic.m_spriteRender.enabled);
                covered.OnRemoveNeighborBubble(At(0, 0));
                Assert.Equal(0u, covered.m_attr);
                Assert.True(covered.m_bubbleGraphic.m_spriteRender.enabled);
            }
            // Uncovering (1,3) also takes it off the ice list.
            Assert.Null(At(1, 3).m_iceListNode.List);
        }

        [Fact]
        public void OverlaysShowInTheirPriority()
        {
            Load(6);
            // Level 6 holds a bubble at (4,2) that already shows the punishment overlay.
            Assert.Same(Art.m_punishmentSprite, At(4, 2).m_bubbleGraphic.m_iceOrCoverSpriteRender.sprite);
            var bubble = At(3, 0);
            var overlay = bubble.m_bubbleGraphic.m_iceOrCoverSpriteRender;
            bubble.AddShield(false);
            Assert.Same(Art.m_shieldSprite, overlay.sprite);
            bubble.Freeze(false);
            // Covering hides the main sprite; only the overlay renderer is left to show the flags.
            bubble.m_bubbleCtrl.Cover(bubble, false);
            Assert.False(bubble.m_bubbleGraphic.m_spriteRender.enabled);
            bubble.AddAttr(BubbleAttrFlagType.Punishment);
            bubble.AddAttr(BubbleAttrFlagType.Tint);
            bubble.AddAttr(BubbleAttrFlagType.AttachedAnimal);
            // The single overlay shows the first flag present in this order. Removing flags one at
            // a time walks down the list, and with none left the overlay is disabled.
            var order = new[]
            {
                (BubbleAttrFlagType.Ice, Art.m_iceBubbleSprite), (BubbleAttrFlagType.Cloud, Art.m_coverBubbleSprite),
                (BubbleAttrFlagType.Punishment, Art.m_punishmentSprite), (BubbleAttrFlagType.Shield, Art.m_shieldSprite),
                (BubbleAttrFlagType.Tint, Art.m_tintSprite), (BubbleAttrFlagType.AttachedAnimal, Art.m_attachedAnimalSprite),
            };
            foreach (var (flag, sprite) in order)
            {
                bubble.UpdateBubbleUIByAttr();
                Assert.Same(sprite, overlay.sprite);
                bubble.RemoveAttr(flag);
            }
            bubble.UpdateBubbleUIByAttr();
            Assert.False(overlay.enabled);
            var ghost = At(4, 4);
            // A ghost bubble ignores both Freeze and AddShield, so its attribute bits stay at
            // zero.
            ghost.Freeze(false);
            ghost.AddShield(false);
            Assert.Equal(0u, ghost.m_attr);
        }

        [Fact]
        public void BubblesNoLongerJoinedToTheRoofFallAndAChainFallsAsOne()
        {
            // Registers level text under Levels/Level90 so that Load(90) reads it, including the
            // chain line, and then loads it.
            EngineHost.RegisterResource("Levels/Level90", new TextAsset("target Collection\nqueue 5\nstars 1 2 3\nchain 0 2 3 2\ngrid\nr r r r\nr . . b\ng . G y\n. . r ."));
            Load(90);
            var finder = GamePlayScene.Instance.m_bubbleFinder;
            // UpdateHangBubble returns false while nothing is cut off; removing (0,1) alone still
            // leaves every bubble held.
            Assert.False(finder.UpdateHangBubble());
            At(0, 1).DestroyBubble();
            Assert.False(finder.UpdateHangBubble());
            var chained = new[] { At(0, 2), At(3, 2) };
            var below = At(2, 3);
            // Removing (3,1) cuts off the chained pair and the bubble below them. All three fall
            // together, with the method returning true, while the ghost at (2,2) stays.
            At(3, 1).DestroyBubble();
            Assert.True(finder.UpdateHangBubble());
            Assert.All(chained.Append(below), b => Assert.True(b.m_isDropping && !b.m_isAttachedToGrid));
            Assert.Equal(BubbleType.Type.GhostBubble, At(2, 2).m_bubbleType);
            // Falling bubbles stay in the bubble list, so five are still listed.
            Assert.Equal(5, m_level.m_bubbleLists.Count);
            float y = below.m_bubbleGraphic.m_cachedTr.position.y;
            EngineHost.RunFor(0.5f);
            // After 0.5 s the falling graphic has moved under the hang root and dropped more than
            // 0.5 units. A later check finds nothing more to drop.
            Assert.Same(GamePlayScene.Instance.m_gameEnv.m_hangRootTr, below.m_bubbleGraphic.m_cachedTr.parent);
            Assert.True(below.m_bubbleGraphic.m_cachedTr.position.y < y - 0.5f);
            Assert.False(finder.UpdateHangBubble());
        }

        [Fact]
        public void LevelModifyActionsChangeTheBoardAndMergeTheirHangRequests()
        {
            // Registers level 90 from this header and the EightRows board before loading it.
            RegisterBoard("target Collection\nqueue 30\nstars 0 10 20", EightRows);
            Load(90);
            var modify = Object.FindObjectOfType<LevelModifyManager>();
            var assimilate = LMAssimilateAction.Create();
            assimilate.m_targetColor = BubbleColor.Color.Purple;
            assimilate.maxRowCount = 2;
            // With maxRowCount 2, the rows at y 6 and below turn purple, while row 5 keeps its
            // green.
            modify.PerformAction(assimilate);
            Assert.All(m_level.m_bubbleLists.Where(b => b.m_gridSpace.m_offsetPoint.y >= 6), b => Assert.Equal(BubbleColor.Color.Purple, b.m_bubbleColor));
            Assert.Equal(BubbleColor.Color.Green, At(0, 5).m_bubbleColor);

            var removeRed = LMRemoveColorAction.Create(BubbleColor.Color.Red);
            var matched = new List<BubbleEntity>();
            // OnPreMatchEvent fires before the matched bubbles are removed, so their list can be
            // copied here.
            removeRed.OnPreMatchEvent += () => matched.AddRange(removeRed.matchList);
            modify.PerformAction(removeRed);
            // The red removal matches as many bubbles as the tracker counts in red stock, and
            // every one of them is red.
            Assert.Equal(GamePlayScene.Instance.bubbleTracker.GetStockCount(BubbleColor.Color.Red), matched.Count);
            Assert.All(matched, b => Assert.Equal(BubbleColor.Color.Red, b.m_bubbleColor));

            var ice = LMIceAction.Create(At(4, 0), 3);
            ice.OnPreMatchEvent += () => matched = ice.matchList.ToList();
            modify.PerformAction(ice);
            // Ice started at (4,0) with count 3 takes the start cell first, then (5,0), then
            // (3,0).
            Assert.Equal(new[] { At(4, 0), At(5, 0), At(3, 0) }, matched);
            modify.PerformAction(LMKillAction.Create(At(5, 0).m_bubbleGraphic));

            // The actions asked for a hang check in 1 s; one more in 0.25 s fires first and the 1 s one still follows.
            modify.RequestUpdateHangBubble(0.25f);
            foreach (var (x, y) in new[] { (0, 6), (1, 6), (1, 7) })
            {
                At(x, y).DestroyBubble();
            }
            var first = At(0, 7);
            float start = Time.time;
            while (!first.m_isDropping && Time.time - start < 2f)
            {
                EngineHost.Frame();
                modify.UpdateHang();
            }
            // The first bubble cut off drops about 0.25 s after the start, from the short request.
            Assert.InRange(Time.time - start, 0.2f, 0.3f);
            foreach (var (x, y) in new[] { (8, 6), (8, 5), (8, 7) })
            {
                At(x, y).DestroyBubble();
            }
            var second = At(9, 6);
            while (!second.m_isDropping && Time.time - start < 2f)
            {
                EngineHost.Frame();
                modify.UpdateHang();
            }
            // The second bubble is cut off after the short request has fired. It still drops near
            // 1 s, from the request the actions made.
            Assert.InRange(Time.time - start, 0.95f, 1.05f);

            // Dropping everything empties the bubble list and the tracker's stock count.
            modify.PerformAction(LMDropAllBubbleAction.Create());
            Assert.Empty(m_level.m_bubbleLists);
            Assert.Equal(0, GamePlayScene.Instance.bubbleTracker.m_stockBubbleCount);
        }
    }
}
