/*
 * Base class for the panels. Unity's Awake and Start call the virtual SuperOnAwake and
 * SuperOnStart, so subclasses override those and call base. Awake caches the Canvas RectTransform
 * that MoveOutAndDestroy uses for its distance. Each tween is tagged with the panel's gameObject,
 * so DOTween.Kill on that object stops it.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 界面基类：界面的出现、消失效果，以及交叉推广的显示
/// </summary>
public class EffectWidget : MonoBehaviour
{
    /// <summary>
    /// 画布的RectTransform，用于换算屏幕坐标
    /// </summary>
    protected RectTransform mCanvasScaler;

    void Awake()
    {
        SuperOnAwake();
    }

    void Start()
    {
        SuperOnStart();
    }

    protected virtual void SuperOnAwake()
    {
        // An object named Canvas must already exist when the panel wakes; PanelManager parents
        // panels under it.
        mCanvasScaler = GameObject.Find("Canvas").GetComponent<RectTransform>();
    }

    protected virtual void SuperOnStart()
    {
    }

    public void FadeIn(float duration = 0.3f, Ease ease = Ease.InOutSine, float delay = 0)
    {
        CanvasGroup cg = gameObject.GetComponent<CanvasGroup>();
        // Needs a CanvasGroup on the same object. Alpha restarts at 0 so the fade always runs from
        // fully transparent, and raycasts are turned back on so the panel takes input while it
        // appears.
        cg.alpha = 0;
        cg.blocksRaycasts = true;
        DOTween.To(() => cg.alpha, a => { cg.alpha = a; }, 1, duration).SetEase(ease).SetDelay(delay).SetId(gameObject);
    }

    public void FadeOut(float duration = 0.3f, Ease ease = Ease.InOutSine)
    {
        CanvasGroup cg = gameObject.GetComponent<CanvasGroup>();
        // Input is blocked at once, not after the fade, so a closing panel cannot be clicked
        // during its exit.
        cg.blocksRaycasts = false;
        DOTween.To(() => cg.alpha, a => { cg.alpha = a; }, 0, duration).SetEase(ease).SetId(gameObject);
    }

    public void FadeOutAndDestroy(float duration = 0.3f, Ease ease = Ease.InOutSine)
    {
        FadeOut(duration, ease);
        // The object is destroyed after the same duration as the fade, when the tween finishes.
        Destroy(gameObject, duration);
    }

    /// <summary>
    /// 向左移出画布后销毁
    /// </summary>
    public void MoveOutAndDestroy(float duration = 0.3f, Ease ease = Ease.InOutSine)
    {
        gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        RectTransform rt = gameObject.GetComponent<RectTransform>();
        // The target x is minus the canvas width: on a 1080-wide canvas the panel slides to -1080,
        // fully off the left edge, before it is destroyed.
        DOTween.To(() => rt.anchoredPosition.x, x => { rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y); }, -mCanvasScaler.rect.width, duration).SetEase(ease).SetId(gameObject);
        Destroy(gameObject, duration);
    }

    protected bool ShowCrossPromoView(float x, float y, float w, float h, float r = 0)
    {
        // Needs CrossPromoView._instance to be set before the call.
        return CrossPromoView._instance.Show(x, y, w, h, r);
    }

    protected void HideCrossPromoView()
    {
        CrossPromoView._instance.Hide();
    }
}
