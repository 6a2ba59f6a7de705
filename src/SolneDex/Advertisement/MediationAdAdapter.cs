/*
 * Picks and shows ads from several ad platforms for banners, native ads, videos and interstitials,
 * and also checks for an uninstalled package to promote as an icon ad. Remote config maps become
 * AdItem lists, which are filtered by Utils readiness checks, adjusted by weight overrides from
 * UmengOnlineConfig and passed to a weighted random pick. When the picked platform is not ready,
 * the code falls back to a fixed order or to the next highest weight. Advertisement instances are
 * cached per platform in separate dictionaries for banner, interstitial and native use, and the
 * current banner, the hide-all flag, the native show flag and the video play count persist across
 * calls. Loads must start before shows: InitBannerAd and CacheGameAd fill and reload the banner
 * and interstitial caches, and NativeAdInit must run before NativeAdShow can find any weights.
 */
namespace SolneDex.Advertisement
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Random = UnityEngine.Random;
    using System.Linq;

    public class MediationAdAdapter
    {
        /// <summary>
        /// Platform whose banner was last shown by ShowBanner or ShowDefaultBanner, or None until
        /// one is shown. HideCurrentBanner and ShowBannerAd act on this name.
        /// </summary>
        private AdvertisersPlatform.Name _CurrentBannerAdName = AdvertisersPlatform.Name.None;
        /// <summary>
        /// Platform chosen by the last ShowGameAd call, or None when no pick was possible.
        /// </summary>
        private AdvertisersPlatform.Name _GameAdName = AdvertisersPlatform.Name.None;
        /// <summary>
        /// Counts PlayVideo calls from construction on. Each count is looked up as a key in
        /// _VideoPos, so a config that lists 3 targets the third call.
        /// </summary>
        private int _PlayCount;
        /// <summary>
        /// Maps a play count to the platform configured for it. It is rebuilt from video_ctrl on
        /// each PlayVideo call.
        /// </summary>
        private Dictionary<int, AdvertisersPlatform.Name> _VideoPos;
        /// <summary>
        /// Package chosen by GenerateUninstalledIconAd, or null when none was found.
        /// </summary>
        private string _DevPkg;

        /// <summary>
        /// Interstitial ads per platform, filled by InitGameAdByName.
        /// </summary>
        private Dictionary<AdvertisersPlatform.Name, Advertisement> _AdvList;
        /// <summary>
        /// Banner ads per platform, filled by InitGameBannerAdByName.
        /// </summary>
        private Dictionary<AdvertisersPlatform.Name, Advertisement> _AdBannerList;
        /// <summary>
        /// Native ads per platform, filled by NativeAdInit. Nothing here clears it, so entries from
        /// an earlier init stay.
        /// </summary>
        private Dictionary<AdvertisersPlatform.Name, Advertisement> _NativeAdList;
        /// <summary>
        /// Native weights read from native_ctrl. The value -1 marks a platform as off, and
        /// NativeAdShow only counts platforms whose weight is not -1.
        /// </summary>
        private Dictionary<AdvertisersPlatform.Name, int> _NativeAdWeight; //记录权重信息
        /// <summary>
        /// Set while a native ad is on screen so that a second NativeAdShow is refused.
        /// NativeAdHide clears it, and so does NativeAdShow when no native ad could be shown.
        /// </summary>
        private bool _nativeAdIsShow = false;

        //cur Native Ad reference
        private Advertisement _curNativeAd;
        private Advertisement _curBannerAd;

        public MediationAdAdapter()
        {
            _AdvList = new Dictionary<AdvertisersPlatform.Name, Advertisement>();
            _AdBannerList = new Dictionary<AdvertisersPlatform.Name, Advertisement>();
            _NativeAdList = new Dictionary<AdvertisersPlatform.Name, Advertisement>();
            // The 2 is only an initial capacity, so entries for any number of play counts can be
            // added.
            _VideoPos = new Dictionary<int, AdvertisersPlatform.Name>(2);
            _NativeAdWeight = new Dictionary<AdvertisersPlatform.Name, int>();
        }

        #region banner
        /// <summary>
        /// init ad show by config from umeng
        /// </summary>
        private void InitGameBannerAdByName(AdvertisersPlatform.Name name)
        {
            // A platform is created only if it passes the banner readiness check, and only once.
            // Later calls for a platform already listed do nothing here, and reloading is left to
            // InitBannerAd.
            if (!Utils.GetReadyForBanner(name) || _AdBannerList.ContainsKey(name))
            {
                return;
            }
            Advertisement ad = Advertisement.Instance(name);
            _AdBannerList.Add(name, ad);
            // Loading starts at once. ShowBanner later checks IsReady before using the ad.
            ad.LoadAd(AdsType.Banner);

        }

        private void InitGameAdByName(AdvertisersPlatform.Name name)
        {
            // Skips platforms that fail the interstitial readiness check or are already cached, so
            // the listener below is attached once per platform.
            if (!Utils.GetReadyForNgs(name) || _AdvList.ContainsKey(name))
            {
                return;
            }

            Advertisement ad = Advertisement.Instance(name);
            _AdvList.Add(name, ad);
            // Whenever this ad invokes its listener, CacheGameAd re-checks every configured game
            // ad, creating missing ones and reloading any that are not ready.
            ad.SetAdListener(() => {
                AdCtrDebug.Log("Call from name is" + name.ToString() + " call Cach Game ad!", AdCtrDebug.AD_DEBUG);
                CacheGameAd();
            });
            ad.LoadAd(AdsType.Interstitial);
        }

        internal void InitBannerAd()
        {
            // The list is null when the ad delay has not passed or no banner items are configured,
            // and then nothing is loaded.
            List<AdItem> itemList = GetBannerList();
            if (itemList == null)
            {
                return;
            }

            foreach (AdItem item in itemList)
            {
                if (item == null)
                {
                    continue;
                }

                // Names are lowercased before lookup. A name that maps to None is logged and
                // skipped.
                AdvertisersPlatform.Name name = AdvertisersPlatform.NameToType(item.name.ToLower());
                if (name == AdvertisersPlatform.Name.None)
                {
                    AdCtrDebug.Log("ad item name invaild !", AdCtrDebug.AD_DEBUG);
                    continue;
                }

                // Missing platforms are created and loaded, cached ones that are not ready get a
                // fresh LoadAd, and ready ones are left alone.
                if (_AdBannerList.ContainsKey(name) == false || (_AdBannerList.ContainsKey(name) && _AdBannerList[name] == null))
                {
                    InitGameBannerAdByName(name);
                }
                else if (_AdBannerList[name].IsReady(AdsType.Banner) == false)
                {
                    _AdBannerList[name].LoadAd(AdsType.Banner);
                }
            }
        }

        internal AdvertisersPlatform.Name GetCurrentBannerAdName()
        {
            return _CurrentBannerAdName;
        }

        private bool _HideAllBanner = false;

        /// <summary>
        /// Enters a mode in which ReSelectedBanner does nothing until ShowBannerAd ends it.
        /// </summary>
        internal void HideAllBanner()
        {
            AdCtrDebug.Log("Start entry hide all banner mode.", AdCtrDebug.BANNER_DEBUG);
            this._HideAllBanner = true;
            this.HideCurrentBanner();
        }

        internal void ShowBannerAd()
        {
            AdCtrDebug.Log("Start leave hide all banner mode.", AdCtrDebug.BANNER_DEBUG);
            // On leaving hide-all mode, the banner that was current before is shown again if it is
            // still ready, with no new weighted pick. In every other case, including when the mode
            // was not on, a new banner is picked.
            if (this._HideAllBanner)
            {
                this._HideAllBanner = false;
                AdvertisersPlatform.Name cur = this.GetCurrentBannerAdName();
                if (cur != AdvertisersPlatform.Name.None)
                {
                    if (Advertisement.Instance(cur).IsReady(AdsType.Banner))
                    {
                        Advertisement.Instance(cur).ShowBanner();
                        return;
                    }
                }
            }

            this.ReSelectedBanner();
        }

        internal void HideCurrentBanner()
        {
            AdvertisersPlatform.Name current = GetCurrentBannerAdName();
            // Nothing is hidden when no banner has been shown or the current platform's SDK is not
            // present.
            if (current == AdvertisersPlatform.Name.None || !Utils.IsPlatformSdkIn(current))
            {
                AdCtrDebug.Log("current selected banner ad name is none ,hide fail!", AdCtrDebug.BANNER_DEBUG);
                return;
            }
            Advertisement.Instance(current).HideAd(AdsType.Banner);
        }

        internal void ShowBanner(AdvertisersPlatform.Name name)
        {
            // A platform that is not cached or not ready falls back to the fixed order in
            // ShowDefaultBanner.
            if (!_AdBannerList.ContainsKey(name) || _AdBannerList[name] == null || !_AdBannerList[name].IsReady(AdsType.Banner))
            {
                ShowDefaultBanner();
                return;
            }

            // Picking the platform already shown does nothing, so the visible banner is not hidden
            // and shown again.
            if (name != _CurrentBannerAdName)
            {
                // The old banner is hidden first, and the current name then moves to the new
                // platform so that the next hide targets it.
                HideCurrentBanner();
                _AdBannerList[name].ShowBanner();
                _CurrentBannerAdName = name;
            }
        }

        //权重选取
        public void ReSelectedBanner()
        {
            // In hide-all mode this returns without showing anything.
            if (this._HideAllBanner)
            {
                AdCtrDebug.Log("reselect banner fail,it entry hid all banner mode.", AdCtrDebug.BANNER_DEBUG);
                return;
            }
            var name = AdvertisersPlatform.Name.None;

            // GetBannerList may return null or an empty list. Either one makes GetSelectedAdName
            // return None, so the method stops without showing.
            List<AdItem> reallyItem = GetBannerList();
            name = GetSelectedAdName(reallyItem);

            AdCtrDebug.Log("current show selected banner pd = " + AdvertisersPlatform.TypeToName(name), AdCtrDebug.BANNER_DEBUG);

            if (AdvertisersPlatform.Name.None == name)
            {
                return;
            }
            
            ShowBanner(name);
        }

        //没有获得权重，逐一匹配
        private void ShowDefaultBanner()
        {
            //优先查找资源广告平台匹配          
            AdvertisersPlatform.Name key = AdvertisersPlatform.Name.admob;
            // Ads are looked up only in _AdBannerList, so a platform never created there counts as
            // null and is passed over.
            Advertisement admobAd = _AdBannerList.ContainsKey(key) ? _AdBannerList[key] : null;
            key = AdvertisersPlatform.Name.facebook;
            Advertisement fbAd = _AdBannerList.ContainsKey(key) ? _AdBannerList[key] : null;
            key = AdvertisersPlatform.Name.inmobi;
            Advertisement imAd = _AdBannerList.ContainsKey(key) ? _AdBannerList[key] : null;
            key = AdvertisersPlatform.Name.start;
            Advertisement startAd = _AdBannerList.ContainsKey(key) ? _AdBannerList[key] : null;

            // Platforms are tried in the fixed order admob, facebook, inmobi, start, and the first
            // ready one is shown. Example: if admob is not ready and facebook is, facebook is
            // shown even when inmobi is also ready.
            if (admobAd != null && admobAd.IsReady(AdsType.Banner))
            {
                HideCurrentBanner();
                admobAd.ShowBanner();
                _CurrentBannerAdName = AdvertisersPlatform.Name.admob;
            }
            else if (fbAd != null && fbAd.IsReady(AdsType.Banner))
            {
                HideCurrentBanner();
                fbAd.ShowBanner();
                _CurrentBannerAdName = AdvertisersPlatform.Name.facebook;
            }
            else if (imAd != null && imAd.IsReady(AdsType.Banner))
            {
                HideCurrentBanner();
                imAd.ShowBanner();
                _CurrentBannerAdName = AdvertisersPlatform.Name.inmobi;
            }
            else if (startAd != null && startAd.IsReady(AdsType.Banner))
            {
                HideCurrentBanner();
                startAd.ShowBanner();
                _CurrentBannerAdName = AdvertisersPlatform.Name.start;
            }

            else
            {
                AdCtrDebug.Log("AD: All platform is not ready,try to show self now !!", "BannerAD");
                // The self banner is used only when its config switch is on and its SDK is
                // present.
                if (UmengOnlineConfig.isSelfBannerOpen)
                {
                    if (Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.self)) //检测selfad sdk 
                    {
                        Advertisement selfAd = Advertisement.Instance(AdvertisersPlatform.Name.self);

                        // A load is started and readiness is checked again at once. If the load
                        // has not finished by then, nothing is shown on this call.
                        if (!selfAd.IsReady(AdsType.Banner))
                        {
                            selfAd.LoadAd(AdsType.Banner);
                        }

                        if (selfAd.IsReady(AdsType.Banner))
                        {
                            HideCurrentBanner();
                            selfAd.ShowBanner();
                        }

                        // Once the SDK is present, the current name becomes self whether or not
                        // the banner showed on this call, so a later HideCurrentBanner targets
                        // self.
                        _CurrentBannerAdName = AdvertisersPlatform.Name.self;
                    }
                }

                // Every listed platform that is not ready starts a load, so a later call can find
                // a ready banner.
                if (admobAd != null && !admobAd.IsReady(AdsType.Banner))
                {
                    admobAd.LoadAd(AdsType.Banner);
                }
                if (fbAd != null && !fbAd.IsReady(AdsType.Banner))
                {
                    fbAd.LoadAd(AdsType.Banner);
                }
                if (imAd != null && !imAd.IsReady(AdsType.Banner))
                {
                    imAd.LoadAd(AdsType.Banner);
                }
                if (startAd != null && !startAd.IsReady(AdsType.Banner))
                {
                    startAd.LoadAd(AdsType.Banner);
                }
            }
        }
        #endregion

        #region native

        internal bool GetNativeWithBanner()
        {
            // All three conditions must hold: a positive withBanner value, a screen check that
            // passes, and no admob native currently shown. NativeAdShow sets isNativeAdAdmob when
            // it shows an admob native and hides the banner.
            return UmengOnlineConfig.isNativeWithBanner > 0 && Utils.IsNativeScreenWithBanner() && !UmengOnlineConfig.isNativeAdAdmob;
        }

        internal bool GetNativeWithNgs()
        {
            // Any positive withNgs value turns this on. NativeAdInit stores 0 when the value is
            // missing or is not an integer.
            return UmengOnlineConfig.isNativeWithNgs > 0;
        }

        /// <summary>
        /// 返回管理平台原生广告是否已经准备好，注意：inmobi原生广告可能会有返回成功但是不可用的状态，原厂这样的
        /// </summary>
        /// <returns></returns>
        internal bool GetIsShowNativeAd()
        {
            // The admob flag is reset before checking, so GetNativeWithBanner can report true
            // again after this call until the next admob native is shown. Unlike NativeAdShow,
            // this does not read _NativeAdWeight.
            UmengOnlineConfig.isNativeAdAdmob = false;

            bool admobIsReady = _NativeAdList.ContainsKey(AdvertisersPlatform.Name.admob) && _NativeAdList[AdvertisersPlatform.Name.admob] != null
                && _NativeAdList[AdvertisersPlatform.Name.admob].IsReady(AdsType.CustomBanner);

            bool fbIsReady = _NativeAdList.ContainsKey(AdvertisersPlatform.Name.facebook) && _NativeAdList[AdvertisersPlatform.Name.facebook] != null
                && _NativeAdList[AdvertisersPlatform.Name.facebook].IsReady(AdsType.CustomBanner);

            bool imIsReady = _NativeAdList.ContainsKey(AdvertisersPlatform.Name.inmobi) && _NativeAdList[AdvertisersPlatform.Name.inmobi] != null
                && _NativeAdList[AdvertisersPlatform.Name.inmobi].IsReady(AdsType.CustomBanner);

            AdCtrDebug.Log("load native ad already ready  is admobIsReady=" + admobIsReady + " fbIsReady=" + fbIsReady + " imIsReady=" + imIsReady, AdCtrDebug.NATIVE_DEBUG);

            return admobIsReady || fbIsReady || imIsReady;
        }

        /// <summary>
        /// 展示原声
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        internal void NativeAdShow(int width, int height, int x, int y)
        {
            // Only one native ad is shown at a time. The flag is set before the pick and cleared
            // at the end if nothing could be shown.
            if (_nativeAdIsShow)
            {
                AdCtrDebug.Log("Show Failed: It's already show now !!!", AdCtrDebug.NATIVE_DEBUG);
                return;
            }
            _nativeAdIsShow = true;

            // A platform counts only if its weight is not -1, it has a cached ad, and that ad
            // reports ready.
            bool admobIsReady = _NativeAdWeight.ContainsKey(AdvertisersPlatform.Name.admob) && _NativeAdWeight[AdvertisersPlatform.Name.admob] != -1
                && _NativeAdList.ContainsKey(AdvertisersPlatform.Name.admob) && _NativeAdList[AdvertisersPlatform.Name.admob] != null
                && _NativeAdList[AdvertisersPlatform.Name.admob].IsReady(AdsType.CustomBanner);

            bool fbIsReady = _NativeAdWeight.ContainsKey(AdvertisersPlatform.Name.facebook) && _NativeAdWeight[AdvertisersPlatform.Name.facebook] != -1
                && _NativeAdList.ContainsKey(AdvertisersPlatform.Name.facebook) && _NativeAdList[AdvertisersPlatform.Name.facebook] != null
                && _NativeAdList[AdvertisersPlatform.Name.facebook].IsReady(AdsType.CustomBanner);

            bool imIsReady = _NativeAdWeight.ContainsKey(AdvertisersPlatform.Name.inmobi) && _NativeAdWeight[AdvertisersPlatform.Name.inmobi] != -1
               && _NativeAdList.ContainsKey(AdvertisersPlatform.Name.inmobi) && _NativeAdList[AdvertisersPlatform.Name.inmobi] != null
               && _NativeAdList[AdvertisersPlatform.Name.inmobi].IsReady(AdsType.CustomBanner);

            AdCtrDebug.Log("show native ad already ready  is admobIsReady=" + admobIsReady + " fbIsReady=" + fbIsReady + " imIsReady=" + imIsReady, AdCtrDebug.NATIVE_DEBUG);

            // Holds the sum of the weights of the ready platforms. The draw below is a real number
            // in [0, sum).
            int sum = 0;
            if (admobIsReady)
            {
                sum += _NativeAdWeight[AdvertisersPlatform.Name.admob];
            }

            if (fbIsReady)
            {
                sum += _NativeAdWeight[AdvertisersPlatform.Name.facebook];
            }

            if (imIsReady)
            {
                sum += _NativeAdWeight[AdvertisersPlatform.Name.inmobi];
            }

            System.Random r = new System.Random();
            // Example: facebook 2, admob 3 and inmobi 5, all ready, give a sum of 10. A draw of
            // 1.5 picks facebook (total 2), 4.2 picks admob (total 5) and 7.9 picks inmobi (total
            // 10). With a sum of 0 the draw is 0, so the first ready platform in the order below
            // is taken.
            double draw = r.NextDouble() * sum;
            double total = 0.0;

            UmengOnlineConfig.isNativeAdAdmob = false;

            // Platforms are checked in the order facebook, admob, inmobi, and the running total
            // follows that order. Changing the order changes which platform each part of the draw
            // maps to.
            if (fbIsReady)
            {
                total += _NativeAdWeight[AdvertisersPlatform.Name.facebook];

                if (total >= draw)
                {
                    AdCtrDebug.Log("Show: FB", AdCtrDebug.NATIVE_DEBUG);
                    _NativeAdList[AdvertisersPlatform.Name.facebook].ShowGameNativeAd(width, height, x, y);
                    // _curNativeAd is the ad that NativeAdHide hides later.
                    this._curNativeAd = _NativeAdList[AdvertisersPlatform.Name.facebook];
                    return;
                }
            }

            if (admobIsReady)
            {
                total += _NativeAdWeight[AdvertisersPlatform.Name.admob];
                if (total >= draw)
                {
                    AdCtrDebug.Log("Native Show: AM,auto Hide Banner", AdCtrDebug.NATIVE_DEBUG);
                    //使用admob的Native广告的时候需要隐藏banner
                    UmengOnlineConfig.isNativeAdAdmob = true;
                    // The banner is hidden and the admob flag is set, so GetNativeWithBanner stays
                    // false while this native ad is up.
                    HideCurrentBanner();
                    _NativeAdList[AdvertisersPlatform.Name.admob].ShowGameNativeAd(width, height, x, y);
                    this._curNativeAd = _NativeAdList[AdvertisersPlatform.Name.admob];
                    return;
                }
            }

            if (imIsReady)
            {
                total += _NativeAdWeight[AdvertisersPlatform.Name.inmobi];
                if (total >= draw)
                {
                    AdCtrDebug.Log("Native Show: Im", AdCtrDebug.NATIVE_DEBUG);
                    _NativeAdList[AdvertisersPlatform.Name.inmobi].ShowGameNativeAd(width, height, x, y);
                    this._curNativeAd = _NativeAdList[AdvertisersPlatform.Name.inmobi];
                    return;
                }
            }

            // Reached only when no ready platform was found. Clearing the flag lets a later call
            // try again.
            _nativeAdIsShow = false;
            AdCtrDebug.Log("Show Failed: No ad available !!", AdCtrDebug.NATIVE_DEBUG);
        }

        internal void NativeAdHide()
        {
            AdCtrDebug.Log("native ad hid call c#.", AdCtrDebug.NATIVE_DEBUG);
            // The flag is cleared even when there is no native instance to hide. _curNativeAd is
            // kept, so a second hide calls HideAd on the same ad again.
            _nativeAdIsShow = false;
            if (this._curNativeAd != null)
            {
                this._curNativeAd.HideAd(AdsType.CustomBanner);
            }
            else
            {
                AdCtrDebug.Log("native ad hide fail,not exist native instance.", AdCtrDebug.NATIVE_DEBUG);
            }
        }

        internal void NativeAdInit()
        {
            // Init stops at the first failed check, in this order: ad delay, device SDK version
            // 11, screen size, native_ctrl present, exe switch on, at least one weight set, at
            // least one platform created.
            if (!Utils.IsOverAdDelayTime())
            {
                AdCtrDebug.Log("Init Failed: Ad should delay for :" + UmengOnlineConfig.ad_delay + "!!!", AdCtrDebug.NATIVE_DEBUG);
                return;
            }

            // Weights are cleared only after the delay check. Any of the next four early returns
            // leaves them empty, so NativeAdShow then finds no ready platform.
            _NativeAdWeight.Clear();

            int apiVersion = 11;
            if (!Utils.IsRequestSDKVersion(apiVersion))
            {
                AdCtrDebug.Log("Init Failed: Client Device SDK Version is :" + LocalConfiguration.GetClientDeviceSDKVersion() + "!!!", AdCtrDebug.NATIVE_DEBUG);
                return;
            }

            // Both sides of the screen must be at least 320 pixels.
            if (Screen.width < 320 || Screen.height < 320)
            {
                AdCtrDebug.Log("Init Failed: Small Screen !!", AdCtrDebug.NATIVE_DEBUG);
                return;
            }

            Dictionary<string, string> nativeDic = UmengJsonParser.getMainParamsByKey("native_ctrl");

            if (nativeDic.Count == 0)
            {
                AdCtrDebug.Log("Init Failed: Server lost information about native_ctrl !!", AdCtrDebug.NATIVE_DEBUG);
                return;
            }

            string temp = Utils.TryGetValue(nativeDic, "exe");
            if (String.IsNullOrEmpty(temp))
            {
                AdCtrDebug.Log("Init Failed: Server lost information about native_ctrl !!", AdCtrDebug.NATIVE_DEBUG);
                return;
            }

            temp = temp.ToLower();
            // The switch is on for "true", "on" or a positive integer, compared in lower case.
            // Anything else, such as "0" or "off", stops init.
            if (temp != "true" && temp != "on")
            {
                if (!Utils.IsInteger(temp) || int.Parse(temp) <= 0)
                {
                    AdCtrDebug.Log("Init Failed: Server have close the native AD !!", AdCtrDebug.NATIVE_DEBUG);
                    return;
                }
            }
            temp = Utils.TryGetValue(nativeDic, "withBanner");
            // Missing or non-integer values become 0, which turns the feature off in
            // GetNativeWithBanner and GetNativeWithNgs.
            UmengOnlineConfig.isNativeWithBanner = string.IsNullOrEmpty(temp) || !Utils.IsInteger(temp) ? 0 : int.Parse(temp);
            temp = Utils.TryGetValue(nativeDic, "withNgs");
            UmengOnlineConfig.isNativeWithNgs = string.IsNullOrEmpty(temp) || !Utils.IsInteger(temp) ? 0 : int.Parse(temp);
            AdCtrDebug.Log("Init CustomBanner: nativeWithBanner" + UmengOnlineConfig.isNativeWithBanner + " NativeWithNgs=" + UmengOnlineConfig.isNativeWithNgs, AdCtrDebug.NATIVE_DEBUG);

            temp = Utils.TryGetValue(nativeDic, UmengOnlineConfig.ADMOB);
            // A missing or non-integer weight becomes -1, the off marker used by NativeAdShow.
            _NativeAdWeight[AdvertisersPlatform.Name.admob] = String.IsNullOrEmpty(temp) || !Utils.IsInteger(temp) ? -1 : int.Parse(temp);
            temp = Utils.TryGetValue(nativeDic, UmengOnlineConfig.FACEBOOK);
            _NativeAdWeight[AdvertisersPlatform.Name.facebook] = String.IsNullOrEmpty(temp) || !Utils.IsInteger(temp) ? -1 : int.Parse(temp);
            temp = Utils.TryGetValue(nativeDic, UmengOnlineConfig.INMOBI);
            _NativeAdWeight[AdvertisersPlatform.Name.inmobi] = String.IsNullOrEmpty(temp) || !Utils.IsInteger(temp) ? -1 : int.Parse(temp);

            if (_NativeAdWeight[AdvertisersPlatform.Name.admob] == -1 && _NativeAdWeight[AdvertisersPlatform.Name.facebook] == -1 && _NativeAdWeight[AdvertisersPlatform.Name.inmobi] == -1)
            {
                AdCtrDebug.Log("Init Failed: Weight is all close !!", AdCtrDebug.NATIVE_DEBUG);
                return;
            }

            // A platform is created and starts loading only when its weight is not -1, its native
            // id is configured and its SDK is present. For inmobi, the id condition is that
            // ID_INMOBIS has at least 4 entries.
            if (_NativeAdWeight[AdvertisersPlatform.Name.admob] != -1 && !String.IsNullOrEmpty(UmengOnlineConfig.ID_ADMOB_NATIVE) && Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.admob))
            {
                _NativeAdList[AdvertisersPlatform.Name.admob] = Advertisement.Instance(AdvertisersPlatform.Name.admob);
                _NativeAdList[AdvertisersPlatform.Name.admob].LoadAd(AdsType.CustomBanner);
            }

            if (_NativeAdWeight[AdvertisersPlatform.Name.facebook] != -1 && !String.IsNullOrEmpty(UmengOnlineConfig.ID_FB_NATIVE) && Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.facebook))
            {
                _NativeAdList[AdvertisersPlatform.Name.facebook] = Advertisement.Instance(AdvertisersPlatform.Name.facebook);
                _NativeAdList[AdvertisersPlatform.Name.facebook].LoadAd(AdsType.CustomBanner);
            }

            if (_NativeAdWeight[AdvertisersPlatform.Name.inmobi] != -1 && UmengOnlineConfig.ID_INMOBIS.Length >= 4 && Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.inmobi))
            {
                _NativeAdList[AdvertisersPlatform.Name.inmobi] = Advertisement.Instance(AdvertisersPlatform.Name.inmobi);
                _NativeAdList[AdvertisersPlatform.Name.inmobi].LoadAd(AdsType.CustomBanner);
            }

            // Init fails when none of the three platforms has a cached native ad. Ads created by
            // an earlier call still count, since the dictionary is not cleared.
            if ((!_NativeAdList.ContainsKey(AdvertisersPlatform.Name.admob) || _NativeAdList[AdvertisersPlatform.Name.admob] == null) &&
                  (!_NativeAdList.ContainsKey(AdvertisersPlatform.Name.facebook) || _NativeAdList[AdvertisersPlatform.Name.facebook] == null) &&
                  (!_NativeAdList.ContainsKey(AdvertisersPlatform.Name.inmobi) || _NativeAdList[AdvertisersPlatform.Name.inmobi] == null))
            {
                AdCtrDebug.Log("Init Failed: Weight or ID is all close !!", AdCtrDebug.NATIVE_DEBUG);
                return;
            }

            AdCtrDebug.Log("Init Success!!", AdCtrDebug.NATIVE_DEBUG);
        }

        /// <summary>
        /// 获取权重重广告
        /// </summary>
        /// <param name="reallyItem"></param>
        /// <returns></returns>
        internal AdvertisersPlatform.Name GetSelectedAdName(List<AdItem> reallyItem)
        {
            // Weighted random pick. It builds the running sums of the weights, draws an integer in
            // [0, sum), and returns the first item whose running sum is above the draw.
            // Example: weights 3, 5, 2 give sums 3, 8, 10 and a draw from 0 to 9. A draw of 0 to 2
            // picks the first item and 3 to 7 pick the second. An empty or null list gives None.
            if (reallyItem == null || reallyItem.Count == 0)
            {
                return AdvertisersPlatform.Name.None;
            }

            int sum = 0;

            int[] allItemsSum = new int[reallyItem.Count];
            for (int i = 0; i < reallyItem.Count; i++)
            {

                AdItem item = reallyItem[i];
                if (item == null)
                {
                    UnityEngine.Debug.LogError("get selected ad name item is null!");
                }

                sum += item.weight;
                allItemsSum[i] = sum;
            }

            // When every weight is 0, the draw is 0 and no item is above it, so None is returned.
            int randomSum = sum == 0 ? 0 : UnityEngine.Random.Range(0, sum);

            string retAdName = null;
            for (int i = 0; i < allItemsSum.Length; i++)
            {
                if (allItemsSum[i] > randomSum)
                {
                    // The item's name becomes a platform only after the draw, so its weight counts
                    // even if NameToType gives None for it.
                    retAdName = reallyItem[i].name;
                    break;
                }
            }

            if (retAdName == null)
            {
                return AdvertisersPlatform.Name.None;
            }

            return AdvertisersPlatform.NameToType(retAdName);
        }

        /// <summary>
        /// 从umeng获取banner的列表集合
        /// </summary>
        /// <returns></returns>
        internal List<AdItem> GetBannerList()
        {
            // Returns null before the ad delay has passed or when no banner items are configured.
            // Otherwise it returns a list that may be empty.
            if (!Utils.IsOverAdDelayTime())
            {
                return null;
            }

            Dictionary<string, string> customMap = UmengOnlineConfig.GetBannerParams();
            List<AdItem> originalItems = UmengOnlineConfig.GetBannerItems(customMap);
            if (originalItems == null || originalItems.Count == 0)
            {
                return null;
            }

            List<AdItem> reallyItem = new List<AdItem>();
            foreach (var item in originalItems)
            {
                if (item == null || string.IsNullOrEmpty(item.name))
                {
                    continue;
                }
                // Keeps only items whose platform passes the banner readiness check. Config
                // weights stay as they are unless overridden below.
                if (Utils.GetReadyForBanner(AdvertisersPlatform.NameToType(item.name)))
                {
                    reallyItem.Add(item);
                }
            }

            if (UmengOnlineConfig.INDEX_Banner_AM != -1)//开启使用自己权重
            {
                // The override index is clamped to the last element of WG_Banner_AM. Example:
                // INDEX_Banner_AM 5 with a 3-element array reads element 2.
                int index_am = UmengOnlineConfig.INDEX_Banner_AM <= UmengOnlineConfig.WG_Banner_AM.Length - 1 ? UmengOnlineConfig.INDEX_Banner_AM : UmengOnlineConfig.WG_Banner_AM.Length - 1;
                bool admobInList = false;
                foreach (var item in reallyItem)
                {
                    if (item == null || String.IsNullOrEmpty(item.name))
                    {
                        continue;
                    }

                    // Names are compared in lower case against the ADMOB constant.
                    if (item.name.ToLower() == UmengOnlineConfig.ADMOB)
                    {
                        admobInList = true;
                        try
                        {
                            // A value that does not parse sets the weight to 0, which keeps the
                            // item but means the draw never picks it.
                            item.weight = int.Parse(UmengOnlineConfig.WG_Banner_AM[index_am]);
                        }
                        catch
                        {
                            item.weight = 0;
                        }
                    }
                }

                //缺少某一个平台，主动添加
                if (!admobInList)
                {
                    // If admob is not among the ready items, it is added with the override weight
                    // and skips the banner readiness check. Here the weight is parsed without a
                    // catch, so a value that is not an integer throws out of GetBannerList.
                    AdItem admobItem = new AdItem();
                    admobItem.name = UmengOnlineConfig.ADMOB;
                    admobItem.weight = int.Parse(UmengOnlineConfig.WG_Banner_AM[index_am]);
                    reallyItem.Add(admobItem);
                }
            }

            // Same override as for admob, using the facebook index and weight array.
            if (UmengOnlineConfig.INDEX_Banner_FB != -1)//开启使用自己权重
            {
                int index_fb = UmengOnlineConfig.INDEX_Banner_FB <= UmengOnlineConfig.WG_Banner_FB.Length - 1 ? UmengOnlineConfig.INDEX_Banner_FB : UmengOnlineConfig.WG_Banner_FB.Length - 1;
                bool facebookInList = false;
                foreach (var item in reallyItem)
                {
                    if (item == null || String.IsNullOrEmpty(item.name))
                    {
                        continue;
                    }

                    if (item.name.ToLower() == UmengOnlineConfig.FACEBOOK)
                    {
                        facebookInList = true;
                        try
                        {
                            item.weight = int.Parse(UmengOnlineConfig.WG_Banner_FB[index_fb]);
                        }
                        catch
                        {
                            item.weight = 0;
                        }
                    }
                }

                //缺少某一个平台，主动添加
                if (!facebookInList)
                {
                    AdItem facebookItem = new AdItem();
                    facebookItem.name = UmengOnlineConfig.FACEBOOK;
                    facebookItem.weight = int.Parse(UmengOnlineConfig.WG_Banner_FB[index_fb]);
                    reallyItem.Add(facebookItem);
                }
            }

            if (UmengOnlineConfig.isBannerIgnore)
            {
                // Removes every item whose lowercased name equals an entry of IGNORE_Banners, so
                // an ignored entry only matches when written in lower case. This runs after the
                // overrides, so an added admob or facebook item can also be removed. index-- makes
                // the loop re-check the item that moved into the removed slot.
                for (int i = 0; i < UmengOnlineConfig.IGNORE_Banners.Length; i++)
                {
                    string ignoredName = UmengOnlineConfig.IGNORE_Banners[i];
                    for (int index = 0; index < reallyItem.Count; index++)
                    {
                        AdItem item = reallyItem[index];
                        if (item == null || String.IsNullOrEmpty(item.name))
                        {
                            continue;
                        }
                        if (item.name.ToLower() == ignoredName)
                        {
                            reallyItem.RemoveAt(index);
                            index--;
                        }
                    }
                }
            }

            return reallyItem;
        }
        #endregion

        #region Video
        internal void PlayVideo(bool isReward)
        {
            // The count rises before any check, so calls that play nothing still use up a
            // position.
            _PlayCount++;

            AdCtrDebug.Log("vedio count=" + _PlayCount, "VEDIO ADS");
            Dictionary<string, string> customMap = UmengJsonParser.getMainParamsByKey("video_ctrl");
            if (customMap != null && customMap.Count != 0)
            {
                // The positions are read afresh from the config on each call.
                _VideoPos.Clear();
                string temp = "";
                temp = Utils.TryGetValue(customMap, "vungle_pos");

                if (!String.IsNullOrEmpty(temp))
                {
                    try
                    {
                        // The value is a comma-separated list of play counts, such as "2,5" for
                        // the second and fifth calls. A part that does not parse ends this list's
                        // parse, but entries added before it are kept.
                        string[] arr = temp.Split(',');
                        foreach (string s in arr)
                        {
                            int pos = int.Parse(s);
                            // Add throws on a count listed twice in the config. The catch ends that
                            // list's parse but keeps the entries added before the throw.
                            _VideoPos.Add(pos, AdvertisersPlatform.Name.vungle);
                        }
                    }
                    catch
                    {
                    }
                }

                temp = Utils.TryGetValue(customMap, "unity_pos");

                if (!String.IsNullOrEmpty(temp))
                {
                    try
                    {
                        string[] arr = temp.Split(',');
                        foreach (string s in arr)
                        {
                            int pos = int.Parse(s);
                            // A count already taken by vungle makes Add throw. Vungle keeps that
                            // count and the rest of the unity list is dropped. Example: vungle "3"
                            // and unity "3,4" leave only 3 for vungle.
                            _VideoPos.Add(pos, AdvertisersPlatform.Name.unity);
                        }
                    }
                    catch
                    {
                    }
                }

                AdvertisersPlatform.Name videoPos;
                // The call number is looked up among the configured positions. Without a match,
                // the general choice further down is used.
                bool hasPos = _VideoPos.TryGetValue(_PlayCount, out videoPos);

                // At a vungle position, vungle is used if its SDK is present, and unity otherwise.
                // Once a platform is picked the method returns even when no video is available, so
                // nothing plays on that call. If neither SDK is present, the general choice below
                // runs.
                if (hasPos && videoPos == AdvertisersPlatform.Name.vungle)
                {
                    if (Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.vungle))
                    {
                        if (Advertisement.Instance(AdvertisersPlatform.Name.vungle).IsVideoAdAvailable())
                        {
                            Advertisement.Instance(AdvertisersPlatform.Name.vungle).PlayVideoAd(isReward);
                        }
                        return;
                    }
                    else if (Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.unity))
                    {
                        if (Advertisement.Instance(AdvertisersPlatform.Name.unity).IsVideoAdAvailable())
                        {
                            Advertisement.Instance(AdvertisersPlatform.Name.unity).PlayVideoAd(isReward);
                        }
                        return;
                    }
                }
                else if (hasPos && videoPos == AdvertisersPlatform.Name.unity)
                {
                    // Same as the vungle case, with the two platforms swapped.
                    if (Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.unity))
                    {
                        if (Advertisement.Instance(AdvertisersPlatform.Name.unity).IsVideoAdAvailable())
                        {
                            Advertisement.Instance(AdvertisersPlatform.Name.unity).PlayVideoAd(isReward);
                        }
                        return;
                    }
                    else if (Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.vungle))
                    {
                        if (Advertisement.Instance(AdvertisersPlatform.Name.vungle).IsVideoAdAvailable())
                        {
                            Advertisement.Instance(AdvertisersPlatform.Name.vungle).PlayVideoAd(isReward);
                        }
                        return;
                    }
                }
            }

            // With no position match and both SDKs present, whichever one has a video ready is
            // played. When both or neither are ready, the weights from video_ctrl decide.
            if (Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.unity)
                && Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.vungle))
            {
                bool isVungleReady = Advertisement.Instance(AdvertisersPlatform.Name.vungle).IsVideoAdAvailable();
                bool isUnityReady = Advertisement.Instance(AdvertisersPlatform.Name.unity).IsVideoAdAvailable();

                if (!isVungleReady && isUnityReady)
                {
                    Advertisement.Instance(AdvertisersPlatform.Name.unity).PlayVideoAd(isReward);
                    return;
                }

                if (isVungleReady && !isUnityReady)
                {
                    Advertisement.Instance(AdvertisersPlatform.Name.vungle).PlayVideoAd(isReward);
                    return;
                }

                try
                {
                    string temp = Utils.TryGetValue(customMap, UmengOnlineConfig.VUNGLE);
                    // Only a null value counts as 0 here. An empty string reaches int.Parse,
                    // throws, and goes to the catch.
                    int vungleWeight = temp == null ? 0 : int.Parse(temp);
                    temp = Utils.TryGetValue(customMap, UmengOnlineConfig.UNITY);
                    int unityWeight = temp == null ? 0 : int.Parse(temp);
                    int sum = vungleWeight + unityWeight;
                    // Draws an integer in [0, sum). Unity plays when the draw is at least vungle's
                    // weight. Example: vungle 3 and unity 2 give draws 0 to 4, and 3 and 4 go to
                    // unity. A sum of 0 goes to vungle. A missing weight counts as 0.
                    var draw = UnityEngine.Random.Range(0, sum);
                    if (unityWeight > 0 && draw >= vungleWeight)
                    {
                        Advertisement.Instance(AdvertisersPlatform.Name.unity).PlayVideoAd(isReward);
                    }
                    else
                    {
                        Advertisement.Instance(AdvertisersPlatform.Name.vungle).PlayVideoAd(isReward);
                    }
                }
                catch
                {
                    // Any exception while reading the weights plays unity.
                    Advertisement.Instance(AdvertisersPlatform.Name.unity).PlayVideoAd(isReward);
                }
            }
            else if (Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.vungle))
            {
                // With only one SDK present, its video plays only when one is available. Otherwise
                // nothing happens.
                Advertisement ad = Advertisement.Instance(AdvertisersPlatform.Name.vungle);
                if (ad.IsVideoAdAvailable())
                {
                    ad.PlayVideoAd(isReward);
                }
            }
            else if (Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.unity))
            {
                Advertisement ad = Advertisement.Instance(AdvertisersPlatform.Name.unity);
                if (ad.IsVideoAdAvailable())
                {
                    ad.PlayVideoAd(isReward);
                }
            }
        }

        internal void SetRewardListener(System.Action rewardListener)
        {
            // The same listener is set on each video platform whose SDK is present, so a reward
            // from either one reaches it.
            if (Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.unity))
            {
                Advertisement.Instance(AdvertisersPlatform.Name.unity).SetRewardListener(rewardListener);
            }
            if (Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.vungle))
            {
                Advertisement.Instance(AdvertisersPlatform.Name.vungle).SetRewardListener(rewardListener);
            }
        }

        internal bool CanPlayVideo()
        {
            // Returns false when video_ctrl is missing or empty, even if a video is loaded.
            Dictionary<string, string> customMap = UmengJsonParser.getMainParamsByKey("video_ctrl");

            // A value of -1 means the platform has no usable weight. A parsed 0 still counts as
            // enabled here.
            int vungleWeight = -1;
            int unityWeight = -1;
            if (customMap == null || customMap.Count == 0)
            {
                AdCtrDebug.Log("can't play video ,it not exist params!", AdCtrDebug.AD_DEBUG);
                return false;
            }

            // Both weights share one try, so a vungle value that does not parse skips reading
            // unity's and leaves it at -1.
            try
            {
                string temp = Utils.TryGetValue(customMap, UmengOnlineConfig.VUNGLE);
                if (!string.IsNullOrEmpty(temp))
                {
                    vungleWeight = int.Parse(temp);
                }

                temp = Utils.TryGetValue(customMap, UmengOnlineConfig.UNITY);
                if (!String.IsNullOrEmpty(temp))
                {
                    unityWeight = int.Parse(temp);
                }
            }
            catch
            {
                //ignore
            }

            // Unity is checked first. When its SDK is present and it has a weight, its
            // availability alone decides the result and vungle is not consulted. Example: unity
            // with weight 0 and no video, plus vungle with weight 5 and a video, returns false.
            if (Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.unity) && unityWeight > -1)
            {
                Advertisement ad = Advertisement.Instance(AdvertisersPlatform.Name.unity);
                return ad.IsVideoAdAvailable();
            }

            if (Utils.IsPlatformSdkIn(AdvertisersPlatform.Name.vungle) && vungleWeight > -1)
            {
                Advertisement ad = Advertisement.Instance(AdvertisersPlatform.Name.vungle);
                return ad.IsVideoAdAvailable();
            }
            return false;
        }
        #endregion

        #region iconAd
        public void IconAdClicked()
        {
            // _DevPkg stays empty until HaveDevAdSwitch has found a package.
            if (String.IsNullOrEmpty(_DevPkg))
            {
                AdCtrDebug.Log("Icon ad click triggle fail,pkg is null!", AdCtrDebug.ICONAD_DEBUG);
                return;
            }
        }

        private bool GenerateUninstalledIconAd()
        {
            Dictionary<string, string> customMap = UmengJsonParser.getMainParamsByKey("dev_ctrl");
            // _DevPkg is reset on each call, so a check that finds nothing clears any package
            // found earlier.
            _DevPkg = null;
            if (customMap.Count > 0)
            {
                string sw = Utils.TryGetValue(customMap, "exe");
                string pkgs = Utils.TryGetValue(customMap, "dev");
                if (!String.IsNullOrEmpty(sw) && !String.IsNullOrEmpty(pkgs))
                {
                    sw = sw.ToLower();
                    // The switch follows the same rule as native_ctrl's exe: "on", "true" or a
                    // positive integer.
                    if (sw == "on" || sw == "true" || (Utils.IsInteger(sw) && int.Parse(sw) > 0))
                    {
                        // Packages are separated by colons, and the first one not installed on the
                        // device is chosen. Example: "a:b:c" with a installed picks b.
                        string[] arrPkg = pkgs.Split(':');
                        foreach (var pkg in arrPkg)
                        {
                            if (!LocalConfiguration.IsInstalledPkg(pkg))
                            {
                                _DevPkg = pkg;
                                break;
                            }
                        }

                        if (!String.IsNullOrEmpty(_DevPkg))
                        {
                            AdCtrDebug.Log("get unstall local apk found,pkg =" + _DevPkg, AdCtrDebug.ICONAD_DEBUG);
                            return true;
                        }
                        else
                        {
                            AdCtrDebug.Log("get unstall local apk not found!", AdCtrDebug.ICONAD_DEBUG);
                        }
                    }
                }
            }
            return false;
        }

        internal bool HaveDevAdSwitch()
        {
            // Runs the full check on each call, so it re-reads config and device state and updates
            // _DevPkg.
            return GenerateUninstalledIconAd();
        }
        #endregion

        //ngs
        #region ngs
        internal AdvertisersPlatform.Name GetBackAd(List<AdvertisersPlatform.Name> adNameList)
        {
            // Returns None for a null or empty list.
            if (adNameList == null || adNameList.Count == 0)
            {
                return AdvertisersPlatform.Name.None;
            }

            int weight = 0;
            // Starts from self with weight 0 and keeps the strictly highest weight among the
            // listed platforms. Ties keep the earlier item. When no listed platform has a weight
            // above 0, self is returned even if it is not in the list.
            var ret = AdvertisersPlatform.Name.self;
            // Reads staticGameAdList, which ShowGameAd sets just before falling back. The list is
            // not null there, because a null list makes the pick None and ShowGameAd returns
            // first.
            foreach (AdItem item in UmengOnlineConfig.staticGameAdList)
            {
                AdvertisersPlatform.Name itemName = AdvertisersPlatform.NameToType(item.name);
                if (adNameList.Contains(itemName))
                {
                    if (item.weight > weight)
                    {
                        weight = item.weight;
                        ret = itemName;
                    }
                }
            }
            return ret;
        }

        internal void CacheGameAd()
        {
            // Null before the ad delay has passed or when no game ads are configured, in which
            // case nothing is loaded.
            List<AdItem> itemList = GetGameAdList();
            if (itemList == null)
            {
                return;
            }

            foreach (AdItem item in itemList)
            {
                if (item == null)
                {
                    continue;
                }

                AdvertisersPlatform.Name name = AdvertisersPlatform.NameToType(item.name.ToLower());
                if (name == AdvertisersPlatform.Name.None)
                {
                    AdCtrDebug.Log("ad item name invaild !", AdCtrDebug.AD_DEBUG);
                    continue;
                }

                // Missing platforms are created through InitGameAdByName, which also attaches the
                // reload listener. Cached ones that are not ready are reloaded.
                if (!_AdvList.ContainsKey(name) || (_AdvList.ContainsKey(name) && _AdvList[name] == null))
                {
                    InitGameAdByName(name);
                }
                else if (_AdvList[name].IsReady(AdsType.Interstitial) == false)
                {
                    _AdvList[name].LoadAd(AdsType.Interstitial);
                }
            }
        }

        internal void ShowGameAd()
        {
            // The shared counter rises on each call, and its new value is the key into videoMap.
            // Example: the third call reads key 3.
            var ngsTime = ++UmengOnlineConfig.ngsTimes;
            AdCtrDebug.Log("Ngs Show Times=" + ngsTime, AdCtrDebug.AD_DEBUG);
            try
            {
                // When that slot holds the VUNGLE value and a video can play, a non-reward video
                // is shown instead of an interstitial. PlayVideo also advances its own play count.
                if (UmengOnlineConfig.VUNGLE == UmengOnlineConfig.videoMap[ngsTime] && CanPlayVideo())
                {
                    PlayVideo(false);
                    return;
                }
            }
            catch (Exception e)
            {
                // A lookup that throws, such as one for a missing key, is only logged, and the
                // interstitial path continues.
                AdCtrDebug.Log("show game vungle Video fail! video map key not found key = " + ngsTime + " ex=" + e.Message, AdCtrDebug.AD_DEBUG);
            }

            try
            {
                // The list is stored on UmengOnlineConfig so that GetBackAd reads the same weights
                // later. Any exception here makes the pick None, and nothing is shown.
                UmengOnlineConfig.staticGameAdList = GetGameAdList();
                _GameAdName = GetSelectedAdName(UmengOnlineConfig.staticGameAdList);
            }
            catch
            {
                UmengOnlineConfig.staticGameAdList = null;
                _GameAdName = AdvertisersPlatform.Name.None;
            }


            AdCtrDebug.Log("CurrentGameAd=" + _GameAdName, AdCtrDebug.AD_DEBUG);
            if (_GameAdName == AdvertisersPlatform.Name.None)
            {
                return;
            }

            // Self is handled on its own: it loads if needed, shows if ready, and then refreshes
            // the other platforms' caches. It never goes to the fallback.
            if (_GameAdName == AdvertisersPlatform.Name.self)
            {
                Advertisement selfAd = Advertisement.Instance(AdvertisersPlatform.Name.self);
                if (!selfAd.IsReady(AdsType.Interstitial))
                {
                    selfAd.LoadAd(AdsType.Interstitial);
                }

                if (selfAd.IsReady(AdsType.Interstitial))
                {
                    selfAd.ShowGameAd();
                }

                CacheGameAd();

                return;
            }

            // Every other configured platform becomes a fallback candidate, kept in list order.
            var fallBackAdNameList = new List<AdvertisersPlatform.Name>();
            foreach (AdItem item in UmengOnlineConfig.staticGameAdList)
            {
                AdvertisersPlatform.Name adName = AdvertisersPlatform.NameToType(item.name);
                if (_GameAdName != adName)
                {
                    fallBackAdNameList.Add(adName);
                }
            }

            // The picked platform is shown only if it is cached and ready. Otherwise the fallback
            // is tried.
            if (_AdvList.ContainsKey(_GameAdName) && _AdvList[_GameAdName] != null && _AdvList[_GameAdName].IsReady(AdsType.Interstitial))
            {
                _AdvList[_GameAdName].ShowGameAd();
            }
            else
            {
                HandleBackAd(fallBackAdNameList);
            }
        }

        private void HandleBackAd(List<AdvertisersPlatform.Name> adNameList)
        {
            // Tries candidates from the highest weight down. A ready one is shown and the loop
            // ends, and a not-ready one is removed before the next is chosen. If the chosen name
            // cannot be removed, as when GetBackAd returns self and self is not listed, the loop
            // stops. Each pass shows, stops or shrinks the list, so the loop ends. Example: admob
            // 5 not ready and facebook 3 ready removes admob, then shows facebook.
            AdvertisersPlatform.Name backAdName = GetBackAd(adNameList);
            AdCtrDebug.Log("try adName=" + backAdName, AdCtrDebug.AD_DEBUG);
            while (backAdName != AdvertisersPlatform.Name.None)
            {
                if (_AdvList.ContainsKey(backAdName) && _AdvList[backAdName] != null && _AdvList[backAdName].IsReady(AdsType.Interstitial))
                {
                    _AdvList[backAdName].ShowGameAd();
                    break;
                }
                else
                {
                    if (!adNameList.Remove(backAdName))
                    {
                        break;
                    }
                    backAdName = GetBackAd(adNameList);
                    AdCtrDebug.Log("try adName in loop=" + backAdName, AdCtrDebug.AD_DEBUG);
                }
            }
        }

        internal List<AdItem> GetGameAdList()
        {
            // Null before the ad delay has passed or when no game ad items are configured.
            if (!Utils.IsOverAdDelayTime())
            {
                AdCtrDebug.Log("get game ad list fail,check over time invaild!", AdCtrDebug.AD_DEBUG);
                return null;
            }

            Dictionary<string, string> customMap = UmengOnlineConfig.GetGameAdParams();
            List<AdItem> originalItems = UmengOnlineConfig.GetGameAdItems(customMap);
            if (originalItems == null || originalItems.Count == 0)
            {
                return null;
            }

            List<AdItem> reallyItem = new List<AdItem>();
            foreach (var item in originalItems)
            {
                if (item == null || String.IsNullOrEmpty(item.name))
                {
                    continue;
                }
                //在这里剔除了没有准备好的广告数据
                if (Utils.GetReadyForNgs(AdvertisersPlatform.NameToType(item.name)))
                {
                    // Only items whose platform passes the interstitial readiness check are kept.
                    reallyItem.Add(item);
                }
            }

            if (UmengOnlineConfig.INDEX_Ngs_AM != -1)//开启使用自己权重
            {
                // The override index is clamped to the last entry of WG_Ngs_AM, as in
                // GetBannerList.
                int index_am = UmengOnlineConfig.INDEX_Ngs_AM <= UmengOnlineConfig.WG_Ngs_AM.Length - 1 ? UmengOnlineConfig.INDEX_Ngs_AM : UmengOnlineConfig.WG_Ngs_AM.Length - 1;
                bool admobInList = false;
                foreach (var item in reallyItem)
                {
                    if (item == null || String.IsNullOrEmpty(item.name))
                    {
                        continue;
                    }

                    if (item.name.ToLower() == UmengOnlineConfig.ADMOB)
                    {
                        admobInList = true;

                        try
                        {
                            item.weight = int.Parse(UmengOnlineConfig.WG_Ngs_AM[index_am]);
                        }
                        catch
                        {
                            item.weight = 0;
                        }
                    }
                }

                //缺少某一个平台，主动添加
                if (!admobInList)
                {
                    // If no admob item is among the ready items, one is added with the override
                    // weight and skips the readiness check. Unlike the banner list, a value that
                    // does not parse gives weight 0 here.
                    AdItem admobItem = new AdItem();
                    admobItem.name = UmengOnlineConfig.ADMOB;
                    //默认添加的理论权重
                    try
                    {
                        admobItem.weight = int.Parse(UmengOnlineConfig.WG_Ngs_AM[index_am]);
                    }
                    catch
                    {
                        admobItem.weight = 0;
                    }

                    reallyItem.Add(admobItem);
                }
            }

            if (UmengOnlineConfig.INDEX_Ngs_FB != -1)//开启使用自己权重
            {
                // Same override for facebook, with its own index and weight array.
                int index_fb = UmengOnlineConfig.INDEX_Ngs_FB <= UmengOnlineConfig.WG_Ngs_FB.Length - 1 ? UmengOnlineConfig.INDEX_Ngs_FB : UmengOnlineConfig.WG_Ngs_FB.Length - 1;
                bool facebookInList = false;
                foreach (var item in reallyItem)
                {
                    if (item == null || String.IsNullOrEmpty(item.name))
                    {
                        continue;
                    }

                    if (item.name.ToLower() == UmengOnlineConfig.FACEBOOK)
                    {
                        facebookInList = true;

                        try
                        {
                            item.weight = int.Parse(UmengOnlineConfig.WG_Ngs_FB[index_fb]);
                        }
                        catch
                        {
                            item.weight = 0;
                        }
                    }
                }

                //缺少某一个平台，主动添加
                if (!facebookInList)
                {
                    AdItem facebookItem = new AdItem();
                    facebookItem.name = UmengOnlineConfig.FACEBOOK;
                    //默认添加的理论权重
                    try
                    {
                        facebookItem.weight = int.Parse(UmengOnlineConfig.WG_Ngs_FB[index_fb]);
                    }
                    catch
                    {
                        facebookItem.weight = 0;
                    }

                    reallyItem.Add(facebookItem);
                }
            }


            // No ignore list is applied to game ads, unlike banners.
            return reallyItem;
        }
        #endregion
    }
}
