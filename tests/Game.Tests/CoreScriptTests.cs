/*
 * Checks SolneDex helpers one at a time, outside any game scene: the grid storage classes,
 * sequence actions, the event dispatcher, transform followers and rotators, particle helpers, and
 * UI helpers. Where a helper keeps its parts private, the test reaches them by reflection or
 * through the Set helper, which fills fields by name. Time-based behaviour is advanced with
 * EngineHost.RunFor, RunFrames and RunUntil, and the values are read back afterwards.
 */
using System.Linq;
using System.Reflection;
using SolneDex;
using SolneDex.SeqAction;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Example;

namespace Game.Tests
{
    public class CoreScriptTests : TestWorld
    {
        [Fact]
        public void GridListKeepsRowsAndDropsEmptyEndRows()
        {
            var grid = new GridList<string>();
            // SetCell refuses a cell that is already filled. Cells at heights 5 and 2 make four
            // rows, 5 down to 2, with the empty row at height 3 kept between them.
            Assert.True(grid.SetCell(2, 5, "a"));
            Assert.False(grid.SetCell(2, 5, "b"));
            Assert.True(grid.SetCell(3, 2, "c"));
            Assert.Equal(4, grid.RowCount);
            Assert.Equal(5, grid.FirstRowHeight);
            Assert.Equal(2, grid.LastRowHeight);
            Assert.Equal(0, grid.GetCellCount(3));
            // Replace overwrites a filled cell. Removing height 5 drops the now-empty end rows,
            // leaving only the row at height 2.
            Assert.True(grid.Replace(2, 5, "d"));
            Assert.Equal("d", grid.GetCell(2, 5));
            Assert.True(grid.RemoveCell(2, 5));
            Assert.Equal(1, grid.RowCount);
            Assert.Equal(2, grid.FirstRowHeight);
            Assert.False(grid.Contain(2, 5));
            // Replacing with null empties the last cell, so no rows remain and the first height
            // reads INVALID_HEIGHT.
            Assert.True(grid.Replace(3, 2, null));
            Assert.Equal(0, grid.RowCount);
            Assert.Equal(GridList<string>.INVALID_HEIGHT, grid.FirstRowHeight);

            // A row one buffer height down takes slot 0; a row as far again would share it, and is refused.
            Assert.True(grid.SetCell(1, -500, "e"));
            Assert.Equal("e", grid.GetCell(1, -500));
            Assert.False(grid.SetCell(1, 0, "f"));
            // The refused height 0 leaves -500 as the only row.
            Assert.Equal((-500, -500), (grid.FirstRowHeight, grid.LastRowHeight));
            var grid2 = new GridList2<string>();
            grid2.ConfigSize(3, 4);
            // After ConfigSize(3, 4), a cell set at height -4 reads back at height 0.
            Assert.True(grid2.SetCell(2, -4, "g"));
            Assert.Equal("g", grid2.GetCell(2, 0));
        }

        [Fact]
        public void GridListRowKeepsItsOccupiedSpan()
        {
            var row = new GridListRow<string>();
            // The buffer spans the occupied columns, with BufferEnd one past the last, so
            // inserting at 4 and 20 gives 4 to 21. A negative column is refused.
            Assert.True(row.Insert(4, "a"));
            Assert.True(row.Insert(20, "b"));
            Assert.False(row.Insert(-1, "c"));
            Assert.Equal(4, row.BufferStart);
            Assert.Equal(21, row.BufferEnd);
            // Removing column 20 shrinks the end back to 5, one past column 4. A second removal of
            // the same column fails.
            Assert.True(row.Remove(20));
            Assert.False(row.Remove(20));
            Assert.Equal(5, row.BufferEnd);
            Assert.Equal(1, row.Count);
        }

        [Fact]
        public void SequenceRunsItsActionsInOrderAndASkipEndsTheWait()
        {
            var go = new GameObject("seq");
            var manager = go.AddComponent<SequenceActionManager>();
            var text = new GameObject("text").AddComponent<Text>();
            var group = new GameObject("group").AddComponent<CanvasGroup>();
            var delay = new DelayAction { m_delay = 0.5f };
            var fade = new CanvasGroupFadeInAction { m_canvasGroup = group, m_duration = 0.5f };
            var typing = new TextTypeWriteEffectAction { m_text = text, m_content = "abc", m_speed = 10f };
            var wait = new WaitSkipAction();
            bool done = false;
            // The manager runs the actions one after another in the order they were added: delay,
            // fade, typing, then wait.
            foreach (BaseSequenceAction action in new BaseSequenceAction[] { delay, fade, typing, wait })
            {
                manager.AddAction(action);
            }
            manager.m_eventOnComplete += () => done = true;
            manager.RunActions();
            // The 0.5 s delay is still running at 0.3 s; at 0.7 s the fade is partway through.
            EngineHost.RunFor(0.3f);
            Assert.Equal(0, manager.RunningActionIndex);
            EngineHost.RunFor(0.4f);
            Assert.Equal(1, manager.RunningActionIndex);
            Assert.True(group.alpha > 0f && group.alpha < 1f);
            Assert.True(EngineHost.RunUntil(() => manager.RunningActionIndex == 2, 1f));
            // At speed 10, the typing shows one character 0.15 s after it starts.
            EngineHost.RunFor(0.15f);
            Assert.Equal("a", text.text);
            Assert.True(EngineHost.RunUntil(() => manager.RunningActionIndex == 3, 2f));
            Assert.Equal(1f, group.alpha);
            Assert.Equal("abc", text.text);
            // WaitSkipAction holds the sequence for as long as no skip is requested. Once a skip
            // is set, two frames complete it and reset the running index to -1.
            EngineHost.RunFor(1f);
            Assert.False(done);
            wait.IsSkipRequest = true;
            EngineHost.RunFrames(2);
            Assert.True(done);
            Assert.Equal(-1, manager.RunningActionIndex);
        }

        [Fact]
        public void EventDispatcherDeliversEachPublishedEvent()
        {
            var sender = new GameObject("dispatch").AddComponent<TestEventDispatch>();
            // The dispatcher and the DummyEvent type are private to TestEventDispatch, so both are
            // reached by reflection.
            var dispatcher = (EventDispatcher)typeof(TestEventDispatch).GetField("dispatcher", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sender);
            var eventType = typeof(TestEventDispatch).GetNestedType("DummyEvent", BindingFlags.NonPublic);
            int received = 0;
            var onEvent = typeof(EventDispatcher).GetMethod("OnEvent").MakeGenericMethod(eventType).Invoke(dispatcher, null);
            var handler = typeof(CoreScriptTests).GetMethod(nameof(Counter), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(eventType).Invoke(null, new object[] { new System.Action(() => received++) });
            onEvent.GetType().GetMethod("Subscribe").Invoke(onEvent, new[] { handler });
            EngineHost.RunFrames(2);
            // Two frames deliver 400 events to the one subscriber, with no exceptions.
            Assert.Equal(400, received);
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Turns a plain Action into an Action&lt;T&gt;, so that reflection can build a handler for
        /// the private event type.
        /// </summary>
        private static System.Action<T> Counter<T>(System.Action count)
        {
            return e => count();
        }

        [Fact]
        public void FollowersAndRotatorsMoveTheirObjects()
        {
            var target = new GameObject("target");
            var follower = new GameObject("follower").AddComponent<SyncPosition>();
            follower.m_targetTransform = target.transform;
            follower.m_ignoreZ = true;
            follower.transform.position = new Vector3(0f, 0f, 5f);
            target.transform.position = new Vector3(1f, 2f, 3f);
            var rotator = new GameObject("rot").AddComponent<CFX_AutoRotate>();
            rotator.rotation = new Vector3(0f, 0f, 90f);
            var rotator2 = new GameObject("rot2").AddComponent<CFX2_AutoRotate>();
            EngineHost.RunFor(0.5f);
            // With m_ignoreZ set, the follower takes the target's x and y and keeps its own z of
            // 5.
            Assert.Equal(new Vector3(1f, 2f, 5f), follower.transform.position);
            Assert.NotEqual(Quaternion.identity, rotator.transform.rotation);
            // With its default settings, the second rotator reaches about 20 degrees about y after
            // 0.5 s.
            Assert.Equal(20f, rotator2.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void ShurikenHelpersDestroyOrDeactivateOnceTheParticlesAreDone()
        {
            var destroyed = new GameObject("fx", typeof(ParticleSystem), typeof(CFX_AutoDestructShuriken));
            var pooled = new GameObject("pooled", typeof(ParticleSystem), typeof(CFX_AutoDestructShuriken));
            pooled.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
            var parent = new GameObject("parent", typeof(CFX_AutodestructWhenNoChildren));
            var child = new GameObject("child");
            child.transform.SetParent(parent.transform);
            // At 0.6 s all three still exist. By 2.1 s the first system has destroyed its object,
            // while the OnlyDeactivate one has only deactivated its object.
            EngineHost.RunFor(0.6f);
            Assert.True(destroyed != null && pooled.activeSelf && parent != null);
            EngineHost.RunFor(1.5f);
            // Unity's overloaded equality makes a destroyed object compare equal to null.
            Assert.True(destroyed == null);
            Assert.False(pooled.activeSelf);
            // The parent destroys itself within two frames of losing its last child.
            Object.Destroy(child);
            EngineHost.RunFrames(2);
            Assert.True(parent == null);

            var fix = new GameObject("fix");
            var system = new GameObject("ps", typeof(ParticleSystem));
            system.transform.SetParent(fix.transform);
            var ps = system.GetComponent<ParticleSystem>();
            // The child system is not alive before the fix is added, and is alive two frames after
            // it.
            fix.AddComponent<CFX_ShurikenThreadFix>();
            Assert.False(ps.IsAlive(false));
            EngineHost.RunFrames(2);
            Assert.True(ps.IsAlive(false));
        }

        [Fact]
        public void UiHelpersSizeGreyAndStarTheirImages()
        {
            var wrap = new GameObject("wrap", typeof(RectTransform)).AddComponent<WrapChildrenElement>();
            var a = new GameObject("a", typeof(RectTransform));
            a.transform.SetParent(wrap.transform);
            ((RectTransform)a.transform).anchoredPosition = new Vector2(20f, 0f);
            var b = new GameObject("b", typeof(RectTransform));
            b.transform.SetParent(wrap.transform);
            ((RectTransform)b.transform).anchoredPosition = new Vector2(200f, 50f);
            // The wrapper sizes itself to cover its children at (20, 0) and (200, 50): 280 wide
            // and at least 150 tall.
            wrap.CalculateLayoutInputHorizontal();
            wrap.CalculateLayoutInputVertical();
            Assert.Equal(280f, wrap.preferredWidth, 3);
            Assert.Equal(150f, wrap.minHeight, 3);

            var grey = new GameObject("grey", typeof(Image)).AddComponent<UIGrayScaleImage>();
            grey.m_grayScaleMaterial = new Material(Shader.Find("UI/Grey"));
            // A level above zero puts the grey material on the image and writes the level to
            // _EffectAmount. Level 0 puts the image's default material back.
            grey.SetLevel(0.7f);
            Assert.Same(grey.m_grayScaleMaterial, grey.m_image.material);
            Assert.Equal(0.7f, grey.m_grayScaleMaterial.GetFloat(Shader.PropertyToID("_EffectAmount")));
            grey.SetLevel(0f);
            Assert.Same(grey.m_image.defaultMaterial, grey.m_image.material);

            Sprite on = new Sprite(), off = new Sprite();
            var image = new GameObject("s").AddComponent<Image>();
            // Set fills the private image list and sprites, so SetOn(0, ...) swaps the first image
            // between the on and off sprites.
            var star = new GameObject("stars").AddComponent<UILevelItemStarCtrl>().Set("m_images", new[] { image })
                .Set("m_starOnSprite", on).Set("m_starOffSprite", off);
            star.SetOn(0, true);
            Assert.Same(on, image.sprite);
            star.SetOn(0, false);
            Assert.Same(off, image.sprite);
        }
    }
}
