/*
 * Opens and closes panels and keeps the list of open ones. Create builds a panel from its prefab
 * under a parent and runs onInit before it shows. A MoveIn panel then closes every listed panel
 * except OtherPanel and slides in from the right; any other type fades in over them. onShow runs
 * when the entrance ends. Closing panels move to msClosing so ClosePanelBlocksRaycasts can stop
 * their input. LoadScene rebuilds the Canvas, the tips banner and the home panel.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 界面管理
/// </summary>
public class PanelManager
{
    /// <summary>
    /// 界面的出现、关闭方式：MoveIn 移入并关闭之前打开的界面，FadeIn 淡入并盖在它们之上
    /// </summary>
    public enum CloseType
    {
        MoveIn,
        FadeIn,
        MoveOutAndDestroy,
    }

    /// <summary>
    /// 常驻界面：MoveIn 不会关闭它
    /// </summary>
    public static EffectWidget OtherPanel;

    /// <summary>
    /// msPanels holds open panels; msClosing holds panels that are leaving. Both can hold destroyed
    /// entries until they are pruned.
    /// </summary>
    private static List<EffectWidget> msPanels = new List<EffectWidget>();
    private static List<EffectWidget> msClosing = new List<EffectWidget>();

    /// <summary>
    /// Loads the scene. Scenes are not shipped, so what the game scene holds is made here: its Canvas,
    /// the top tips banner, then the home panel.
    /// </summary>
    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
        // The new Canvas is the parent that later Create calls find by name.
        GameObject canvas = new GameObject("Canvas", typeof(Canvas));
        Common.InstantiateDump("UI/Prefab/TopTipsPanel", canvas).AddComponent<TopTipsPanel>();
        // FadeIn, so opening home closes no other panel.
        Create<GameHome>("GameHome", GameObject.Find("Canvas"), null, CloseType.FadeIn);
    }

    /// <summary>
    /// 创建界面：从 UI/Prefab 实例化，初始化后显示，显示完成后调用 onShow
    /// </summary>
    public static T Create<T>(string panelName, GameObject parent, Action<T> onInit, CloseType type = CloseType.MoveIn, float duration = 0.3f, Ease ease = Ease.InOutSine, Action<T> onShow = null, float delay = 0) where T : EffectWidget
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/Prefab/" + panelName, typeof(GameObject)), parent.transform);
        go.name = panelName;
        T panel = go.AddComponent<T>();
        // onInit runs right after AddComponent, before the panel's Start and before it appears.
        if (onInit != null)
        {
            onInit(panel);
        }

        // Destroyed panels compare equal to null in Unity and are dropped here.
        msPanels.RemoveAll(p => p == null);
        if (type == CloseType.MoveIn)
        {
            // ToArray copies the list because ClosePanel removes from msPanels during the loop.
            foreach (EffectWidget before in msPanels.ToArray())
            {
                if (before != OtherPanel)
                {
                    ClosePanel(before, CloseType.MoveOutAndDestroy, duration, ease);
                }
            }
            // Clear also drops OtherPanel from the list: it stays on screen but is no longer
            // listed.
            msPanels.Clear();
            RectTransform rt = go.GetComponent<RectTransform>();
            float width = GameObject.Find("Canvas").GetComponent<RectTransform>().rect.width;
            // The panel starts one canvas width to the right, for example x 1080, and slides to 0.
            rt.anchoredPosition = new Vector2(width, 0);
            DOTween.To(() => rt.anchoredPosition.x, x => { rt.anchoredPosition = new Vector2(x, 0); }, 0, duration).SetEase(ease).SetDelay(delay).SetId(go)
                .OnComplete(() => { if (onShow != null) onShow(panel); });
        }
        else
        {
            panel.FadeIn(duration, ease, delay);
            // This empty tween only times the entrance, so onShow fires after delay plus duration,
            // as on the MoveIn path.
            DOTween.To(() => 0, a => { }, 1, duration).SetDelay(delay).SetId(go).OnComplete(() => { if (onShow != null) onShow(panel); });
        }
        msPanels.Add(panel);
        return panel;
    }

    /// <summary>
    /// 创建常驻界面，保存在 OtherPanel 中
    /// </summary>
    public static T CreateOtherPanel<T>(string panelName, GameObject parent, Action<T> onInit) where T : EffectWidget
    {
        // With the default MoveIn, the other listed panels close first; the new panel then becomes
        // OtherPanel.
        T panel = Create<T>(panelName, parent, onInit);
        OtherPanel = panel;
        return panel;
    }

    public static void ClosePanel(EffectWidget panel, CloseType type, float duration, Ease ease = Ease.InOutSine)
    {
        msPanels.Remove(panel);
        msClosing.Add(panel);
        // Only MoveOutAndDestroy slides out; any other type fades out and is destroyed.
        if (type == CloseType.MoveOutAndDestroy)
        {
            panel.MoveOutAndDestroy(duration, ease);
        }
        else
        {
            panel.FadeOutAndDestroy(duration, ease);
        }
    }

    /// <summary>
    /// 正在关闭的界面不再响应输入
    /// </summary>
    public static void ClosePanelBlocksRaycasts()
    {
        // Panels already destroyed are pruned first, so GetComponent is never called on a
        // destroyed panel.
        msClosing.RemoveAll(p => p == null);
        foreach (EffectWidget panel in msClosing)
        {
            panel.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }
}
