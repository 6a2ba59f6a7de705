/*
 * Fits an ad area of a requested width-to-height ratio into a container that sits above a banner
 * strip. Both overloads turn the banner's height in screen pixels into canvas units by the ratio
 * of canvas height to screen height. The first overload resizes child UI objects through layout
 * components. The second only computes a rectangle and returns it in screen coordinates, leaving
 * the hierarchy as it was.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 广告布局辅助脚本
/// </summary>
public static class AdLayoutHelper
{
    /// <summary>
    /// 布局广告
    /// </summary>
    /// <param name="adContainerTr">Ad container tr.</param>
    /// <param name="aspect">目标宽高比</param>
    /// <param name="bannerHeightInPx">Banner height in px.</param>
    public static void Layout(RectTransform adContainerTr,
        float aspect,
        float bannerHeightInPx)
    {
        // Both children are looked up by exact name, so the container needs children called
        // NativeAD and BannerHeight, and BannerHeight needs a LayoutElement.
        RectTransform adBoundTr = adContainerTr.Find("NativeAD") as RectTransform;
        RectTransform bannerHolderTr = adContainerTr.Find("BannerHeight") as RectTransform;
        Canvas canvas = GameUtil.GetRootCanvas(adContainerTr);
        Vector2 canvasSize = canvas.GetComponent<RectTransform>().sizeDelta;

        //设置Banner区域
        float pixelRate = canvasSize.y / Screen.height;//屏幕像素-》csslevel
        float cssHeight = bannerHeightInPx * pixelRate;//px高度-》csssleve高度
        bannerHolderTr.GetComponent<LayoutElement>().preferredHeight = cssHeight;

        // The rebuild makes adBoundTr.rect reflect the new banner height; otherwise the size read
        // below could still be the one from before the banner height changed.
        LayoutRebuilder.ForceRebuildLayoutImmediate(adContainerTr);


        //布局广告
        Vector2 containerSize = adBoundTr.rect.size;

        float innerAspect = containerSize.x / containerSize.y;

        AspectRatioFitter adContentAspect = adBoundTr.GetComponentInChildren<AspectRatioFitter>();
        RectTransform adContentTr = adContentAspect.GetComponent<RectTransform>();

        adContentAspect.aspectRatio = aspect;

        // Example: a 600 by 400 bound gives 1.5. With aspect 1.0, height drives width and the
        // content spans the full height. With aspect 2.0, width drives height, giving 600 by 300.
        if (innerAspect >= aspect)
        {
            //横向贴adBoundTr,纵向补广告content区域
            adContentAspect.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
            adContentTr.sizeDelta = new Vector2(0, adBoundTr.rect.size.y);
        }
        else
        {
            //纵向贴adBoundTr,横向补广告content区域
            adContentAspect.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
            adContentTr.sizeDelta = Vector2.zero;
        }

        adContentTr.anchoredPosition = Vector2.zero;


        // The second rebuild applies the fitter's new size now rather than at a later layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(adBoundTr);
    }

    /// <summary>
    /// 布局广告，输出广告屏幕坐标系rect
    /// </summary>
    /// <param name="adContainerTr">Ad container tr.</param>
    /// <param name="aspect">Aspect.</param>
    /// <param name="bannerHeightInPx">Banner height in px.</param>
    /// <param name="padding">Padding.</param>
    /// <param name="adRect">Ad rect.</param>
    public static void Layout(RectTransform adContainerTr,
        float aspect,
        float bannerHeightInPx,
        float padding,
        out Rect adRect)
    {
        float bannerHeight = 0f;

        Canvas canvas = GameUtil.GetRootCanvas(adContainerTr);
        Vector2 canvasSize = canvas.GetComponent<RectTransform>().sizeDelta;

        //设置Banner区域
        float pixelRate = canvasSize.y / Screen.height;//屏幕像素-》csslevel
        float cssHeight = bannerHeightInPx * pixelRate;//px高度-》csssleve高度
        // Padding is added after the pixel conversion, so it is in canvas units, not screen
        // pixels.
        bannerHeight = cssHeight + padding;

        var rect = adContainerTr.rect;
        //显示在banner的setHeight偏移上面
        var boundRect = rect;
        // Raising yMin trims the banner strip plus padding off the bottom of the container rect.
        boundRect.yMin += bannerHeight;

        float innerAspect = boundRect.width / boundRect.height;

        adRect = boundRect;
        #region 根据aspect修改广告大小
        if (aspect != 0f && innerAspect != aspect)
        {
            // Example: a 600 by 400 bound with aspect 1.0 becomes 400 by 400, centred
            // horizontally. With aspect 2.0 it becomes 600 by 300, kept against the top edge. An
            // aspect of 0 keeps the whole bound.
            if (innerAspect > aspect)
            {
                //横向贴boundRect,纵向补广告content区域
                adRect.width = aspect * boundRect.height;
                Vector2 p = adRect.position;
                p.x = boundRect.center.x - adRect.width / 2;
                adRect.position = p;
            }
            else
            {
                //纵向贴boundRect,横向补广告content区域
                adRect.height = boundRect.width / aspect;
                Vector2 p = adRect.position;
                p.y = boundRect.yMax - adRect.height;
                adRect.position = p;
            }

        }
        #endregion

        //修正矩形为全局canvas坐标系
        adRect.position = adContainerTr.TransformPoint(adRect.position);
        // Position and size are taken to world space separately before the screen conversion.
        adRect.size = adContainerTr.TransformVector(adRect.size);

        //转换屏幕坐标
        adRect = GameUtil.GetScreenRect(adRect, canvas.worldCamera);
    }
}
