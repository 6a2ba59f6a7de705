// The level map and the main menu as Unity loads them: the map's scroller with the level items and the character, the map's UI (the slider with the paged level list), and the menu's Play button and free video button.
using System.Linq;
using SolneDex;
using SolneDex.Bubble.LevelSceneNS;
using SolneDex.Bubble.LevelSceneNS.Map;
using SolneDex.Social;
using SolneDex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Popups;

namespace Example
{
    /// <summary>
    /// Builds the two scenes Boot registers as "Level" (Build) and "MainMenu" (BuildMenu); each
    /// call makes its scene objects anew, and only the two prefabs below are kept between calls.
    /// </summary>
    public static class MapScene
    {
        // Prefabs are assets: made once, made again after the host clears the world.
        private static MapLevelItem s_levelItemPrefab;
        /// <summary>
        /// Assigned together with s_levelItemPrefab in the same block of Build, so a null check on
        /// this field alone decides whether both are rebuilt.
        /// </summary>
        private static UILevelItemPage s_pagePrefab;

        public static void Build()
        {
            // The shared popup UI goes in before the map, as BuildMenu does for the menu.
            AddUI();
            var background = new GameObject("Background", typeof(SpriteRenderer));
            // Placed at z 10, ten units further along the view axis than the map and its content
            // at z 0.
            background.transform.localPosition = new Vector3(0f, 0f, 10f);

            // The map is laid out in its own units (a level 1.5 up from the one before), a hundred pixels each.
            var map = new GameObject("Map", typeof(RectTransform), typeof(MapScroller));
            var view = (RectTransform)map.transform;
            // 7.2 by 12.8 map units; the scale of 100 below makes that a 720 by 1280 pixel view.
            view.sizeDelta = new Vector2(7.2f, 12.8f);
            view.localScale = new Vector3(100f, 100f, 1f);
            var content = (RectTransform)Node(map, "Content", typeof(MapContent)).transform;
            // Anchors and pivot at the bottom centre, so a taller content grows upward from the
            // view's bottom edge rather than about its middle.
            content.anchorMin = content.anchorMax = content.pivot = new Vector2(0.5f, 0f);
            // The content starts exactly the view's size.
            content.sizeDelta = view.sizeDelta;
            var scroller = map.GetComponent<MapScroller>();
            scroller.content = content;
            // The scroller needs both the content's RectTransform and the MapContent component on
            // that same object.
            scroller.m_mapContent = content.GetComponent<MapContent>();
            var character = Node(content.gameObject, "Character", typeof(UIMapCharacter), typeof(SpriteRenderer));
            // The character starts hidden and inactive; MapCharacter receives it below.
            character.SetActive(false);

            var canvas = new GameObject("MapCanvas", typeof(RectTransform), typeof(CanvasScaler));
            // A blocking canvas kept inactive; LevelSceneUIManager gets it as its lock object.
            var inputLock = Node(canvas, "InputLock", typeof(Canvas));
            inputLock.SetActive(false);
            var slider = Node(canvas, "Slider", typeof(UISliderBarCtrl));
            var list = Node(slider, "LevelList", typeof(LevelItemViewCtrl), typeof(CanvasGroup));
            var pages = Node(list, "Pages", typeof(PageScrollRect));
            ((RectTransform)pages.transform).sizeDelta = new Vector2(640f, 800f);
            // The previous and next page buttons live under Pages and are handed to its
            // PageScrollRect.
            var pageScroll = pages.GetComponent<PageScrollRect>().Set("m_buttonPrev", Button(pages, "PrevPage")).Set("m_buttonNext", Button(pages, "NextPage"));
            pageScroll.content = (RectTransform)Node(pages, "Content").transform;
            var pagination = Node(list, "Pagination");
            // A single pagination dot, a Toggle, under Pagination.
            Node(pagination, "Page", typeof(Toggle));
            // Unity's == treats a destroyed object as null, so this is true on the first build and
            // also whenever the cached page prefab no longer exists.
            if (s_pagePrefab == null)
            {
                s_pagePrefab = PagePrefab();
                s_levelItemPrefab = LevelItemPrefab();
            }
            // The list controller gets its page scroller, the page prefab, its CanvasGroup, the
            // pagination transform and a Back button.
            list.GetComponent<LevelItemViewCtrl>().Set("m_pageScroll", pageScroll).Set("m_levelPagePrefab", s_pagePrefab).Set("m_canvasGroup", list.GetComponent<CanvasGroup>())
                .Set("m_paginationRectTransform", pagination.transform).Set("m_buttonBack", Button(list, "Back"));
            // The slider's Levels button is the one that opens the level list controller wired
            // here.
            slider.GetComponent<UISliderBarCtrl>().Set("m_buttonOpen", Button(slider, "Levels")).Set("m_levelItemViewCtrl", list.GetComponent<LevelItemViewCtrl>());

            // The scene's UI manager comes before LevelGame, so its Start has run when LevelGame's shows the map.
            var scene = new GameObject("LevelScene", typeof(LevelSceneUIManager), typeof(LevelGame), typeof(GameObjectEnabler), typeof(MapCharacter), typeof(MapEpisodeManager),
                typeof(GameRankManager));
            // The UI manager gets the background renderer, the inactive InputLock, the
            // GameObjectEnabler on its own object, the slider, and the canvas as its UI root.
            scene.GetComponent<LevelSceneUIManager>().Set("m_backgroundSpriteRenderer", background.GetComponent<SpriteRenderer>()).Set("m_canvasLockGameobject", inputLock)
                .Set("m_inputEnabler", scene.GetComponent<GameObjectEnabler>()).Set("m_sliderBarCtrl", slider.GetComponent<UISliderBarCtrl>())
                .m_uiRootTransform = (RectTransform)canvas.transform;
            // MapCharacter is handed the UIMapCharacter on the inactive Character under Content.
            scene.GetComponent<MapCharacter>().m_uiCharacter = character.GetComponent<UIMapCharacter>();
            // MapEpisodeManager receives the cached level item prefab, from which the map's levels
            // are placed.
            scene.GetComponent<MapEpisodeManager>().Set("m_levelItemPrefab", s_levelItemPrefab);
        }

        /// <summary>
        /// The main menu: a MenuScene with an ad icon and a Play button, plus the free video
        /// button.
        /// </summary>
        public static void BuildMenu()
        {
            AddUI();
            var menu = new GameObject("MainMenu", typeof(RectTransform), typeof(MenuScene));
            // MenuScene gets the IconAd transform and the Play button, both children of the menu.
            menu.GetComponent<MenuScene>().Set("m_iconAdTr", Node(menu, "IconAd").transform).Set("m_buttonPlay", Button(menu, "Play"));
            AddFreeVideoButton(menu.transform);
        }

        // A level on the map: its icon, its number and three stars; the object is named "Level N" when placed, and clicking it plays the level.
        private static MapLevelItem LevelItemPrefab()
        {
            // One prefab object carries the level item, its UI, the sprite renderer and the Button
            // that is clicked.
            var go = EngineHost.Prefab("LevelItem", typeof(MapLevelItem), typeof(UIMapLevelItem), typeof(SpriteRenderer), typeof(Button));
            var ui = go.GetComponent<UIMapLevelItem>();
            // The two components point at each other: the UI knows its MapLevelItem, and that
            // item's m_ui points back.
            ui.m_mapLevelItem = go.GetComponent<MapLevelItem>().Set("m_ui", ui);
            ui.m_spriteRenderer = go.GetComponent<SpriteRenderer>();
            // Separate sprites for an unlocked and a locked level.
            ui.m_spriteUnlock = Art("LevelOpen");
            ui.m_spriteLocked = Art("LevelLocked");
            ui.m_levelNameRenderer = Node(go, "Name", typeof(TextMeshPro)).GetComponent<TextMeshPro>();
            // Two materials on the TMP distance field shader, one for an open level's name and one
            // for a locked one's.
            ui.m_materialLevelNameUnlock = new Material(Shader.Find("TextMeshPro/Distance Field")) { name = "NameOpen" };
            ui.m_materialLevelNameLock = new Material(Shader.Find("TextMeshPro/Distance Field")) { name = "NameLocked" };
            ui.m_starContainer = Node(go, "Stars");
            ui.m_spriteStarLock = Art("StarLocked");
            // Three star renderers made in left, middle, right order, so indexes 0, 1 and 2 match
            // the fields assigned below.
            var stars = new[] { "Left", "Middle", "Right" }.Select(n => Node(ui.m_starContainer, n, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()).ToArray();
            foreach (var star in stars)
            {
                // Every star starts with the lit sprite; the locked star sprite is held apart in
                // m_spriteStarLock.
                star.sprite = Art("Star");
            }
            ui.m_starRendererLeft = stars[0];
            ui.m_starRendererMiddle = stars[1];
            ui.m_starRendererRight = stars[2];
            return go.GetComponent<MapLevelItem>();
        }

        // A page of the level list: twenty slots, each a button with the level's number and its stars.
        private static UILevelItemPage PagePrefab()
        {
            var go = EngineHost.Prefab("LevelPage", typeof(RectTransform), typeof(PageViewItem), typeof(UILevelItemPage));
            // Slots are numbered from 1, so they are named Slot1 up to SlotN for N =
            // LevelItemPerPage.
            var slots = Enumerable.Range(1, LevelItemViewCtrl.LevelItemPerPage).Select(i =>
            {
                var slot = Button(go, "Slot" + i);
                var stars = Node(slot.gameObject, "Stars", typeof(UILevelItemStarCtrl));
                // Each slot's star control gets three Images named Star1 to Star3, plus the off
                // and on sprites.
                stars.GetComponent<UILevelItemStarCtrl>().Set("m_images", Enumerable.Range(1, 3).Select(s => Node(stars, "Star" + s, typeof(Image)).GetComponent<Image>()).ToArray())
                    .Set("m_starOffSprite", Art("StarOff")).Set("m_starOnSprite", Art("StarOn"));
                return slot;
            }).ToArray();
            // The page's buttons keep slot order, Slot1 first.
            var page = go.GetComponent<UILevelItemPage>().Set("m_itemButtons", slots);
            page.m_pageItem = go.GetComponent<PageViewItem>();
            return page;
        }

        private static Sprite Art(string name)
        {
            // A blank 64 by 64 texture named after its use; the sprite covers all of it with a
            // centred pivot, and at 64 pixels per unit it is one unit square.
            return Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f), 64f);
        }
    }
}
