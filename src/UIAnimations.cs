using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's screen animations. An "in" animation leaves the object active and fully shown; an
/// "out" animation fades or slides it away and then deactivates it, except where noted.
/// </summary>
public static class UIAnimations
{
    const float duration = 0.3f;

    // Where each slid object rests when shown, taken the first time it slides.
    static readonly Dictionary<GameObject, Vector2> restPositions = new Dictionary<GameObject, Vector2>();

    public static void loadScreen(GameObject screen) { fadeIn(screen); }
    public static void unloadScreen(GameObject screen) { fadeOut(screen); }
    public static void loadScreen2(GameObject screen) { fadeIn(screen); }
    public static void unloadScreen2(GameObject screen) { fadeOut(screen); }
    public static void objectFadeIn(GameObject target) { fadeIn(target); }
    public static void objectFadeOut(GameObject target) { fadeOut(target); }
    public static void backgroundBlackFadeIn(GameObject background) { fadeIn(background); }
    public static void backgroundBlackFadeOut(GameObject background) { fadeOut(background); }
    public static void weaponListFadeIn(GameObject list) { fadeIn(list); }
    public static void weaponListFadeOut(GameObject list) { fadeOut(list); }
    public static void weaponDetailsMarketFadeIn(GameObject details) { fadeIn(details); }
    public static void weaponDetailsMarketFadeOut(GameObject details) { fadeOut(details); }

    /// <summary>
    /// Fades the object's graphics to full alpha; whether it is active is left as it is.
    /// </summary>
    public static void objectFadeInAlpha(GameObject target) { fadeTo(target, 1f, null); }

    /// <summary>
    /// Fades the object's graphics to nothing; the object stays active.
    /// </summary>
    public static void objectFadeOutAlpha(GameObject target) { fadeTo(target, 0f, null); }

    public static void topBarSlideIn(GameObject topBar)
    {
        topBar.SetActive(true);
        slideTo(topBar, Vector2.zero, null);
    }

    public static void topBarSlideOut(GameObject topBar)
    {
        slideTo(topBar, new Vector2(0f, rectOf(topBar).rect.height), () => topBar.SetActive(false));
    }

    /// <summary>
    /// Slides the object out to the right by its width; the callers deactivate it.
    /// </summary>
    public static void objectSlideRight(GameObject target)
    {
        slideTo(target, new Vector2(rectOf(target).rect.width, 0f), null);
    }

    /// <summary>
    /// Slides the panel back in from the right (shown).
    /// </summary>
    public static void levelSelectionSliderLeft(GameObject panel)
    {
        slideTo(panel, Vector2.zero, null);
    }

    /// <summary>
    /// Slides the panel out to the right (hidden); it stays active.
    /// </summary>
    public static void levelSelectionSliderRight(GameObject panel)
    {
        slideTo(panel, new Vector2(rectOf(panel).rect.width, 0f), null);
    }

    static void fadeIn(GameObject target)
    {
        target.SetActive(true);
        fadeTo(target, 1f, null);
    }

    static void fadeOut(GameObject target)
    {
        fadeTo(target, 0f, () => target.SetActive(false));
    }

    static void fadeTo(GameObject target, float alpha, System.Action onComplete)
    {
        Graphic[] graphics = target.GetComponentsInChildren<Graphic>(true);
        TweenParms last = null;
        foreach (Graphic graphic in graphics)
        {
            HOTween.Kill(graphic);
            Color color = graphic.color;
            color.a = alpha;
            last = new TweenParms().Prop("color", color).TimeScaleIndependent();
            HOTween.To(graphic, duration, last);
        }
        if (onComplete == null)
            return;
        if (last != null)
            last.OnComplete(onComplete);
        else
            onComplete();
    }

    static void slideTo(GameObject target, Vector2 offset, System.Action onComplete)
    {
        RectTransform rect = rectOf(target);
        if (!restPositions.ContainsKey(target))
            restPositions[target] = rect.anchoredPosition;
        HOTween.Kill(rect);
        TweenParms parms = new TweenParms().Prop("anchoredPosition", restPositions[target] + offset).TimeScaleIndependent();
        if (onComplete != null)
            parms.OnComplete(onComplete);
        HOTween.To(rect, duration, parms);
    }

    static RectTransform rectOf(GameObject target)
    {
        return target.GetComponent<RectTransform>();
    }
}
