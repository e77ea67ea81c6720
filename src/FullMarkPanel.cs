/*
 * Shows a full-mark offer for one map with a 10-second countdown and reports the player's choice
 * to the caller. Create builds the panel and stores the map and callback, which SuperOnStart later
 * reads. The watch button reports true and closes the panel. The close buttons and the end of the
 * countdown report false and leave closing to the callback.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FullMarkPanel : EffectWidget {

    private ED_2Param<FullMarkPanel, bool> AnEndCallback;
   
    #region 界面填充

    public static FullMarkPanel Create(MapTemplate temp, ED_2Param<FullMarkPanel, bool> callback)
    {

        GameObject go = Common.InstantiateDump("UI/Prefab/FullMarkPanel", GameObject.Find("Canvas"));
        FullMarkPanel panel = go.AddComponent<FullMarkPanel>();
        panel.AnEndCallback = callback;
        panel.mMapTemplate = temp;

        return panel;
    }

    MapTemplate mMapTemplate;

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        FadeIn();

        WJUtils.FindComponent<Button>(gameObject, "playAds").onClick.AddListener(OnClickGoPlayMove);
        WJUtils.FindComponent<Button>(gameObject, "btn_bcak").onClick.AddListener(OnClickClose);
        WJUtils.FindComponent<Button>(gameObject, "btn_close").onClick.AddListener(OnClickClose);
        WJUtils.FindComponent<Text>(gameObject, "map_name").text = Common.GetString("@1071") + mMapTemplate.MapIndex;

        Image mProgress = WJUtils.FindComponent<Image>(gameObject, "playAds");
        // Drains the playAds fill from its current value to 0 over 10 s after a 0.3 s delay. The
        // Image is the tween id, so both click handlers can kill the countdown.
        DOTween.To(
            () =>
            {
                return mProgress.fillAmount;
            },
            (f) =>
            {
                mProgress.fillAmount = f;
            },
            0,
            10
            ).SetEase(Ease.Linear).SetId(mProgress).OnComplete(() =>
            {
                OnClickClose();

            }).SetDelay(0.3f);
    }

    void OnClickGoPlayMove()
    {
        TopTipsPanel.sTopTipsPanel.Hide();

        MT.Track("getCrown", 0);
        // The countdown is killed first, so its completion cannot report a second result.
        DOTween.Kill(WJUtils.FindComponent<Image>(gameObject, "playAds"));

        if (AnEndCallback != null)
        {
            AnEndCallback(this, true);
        }
        MoveClosePanel();
    }

    /// <summary>
    /// Does not close the panel itself; the callback receives the panel and can do so.
    /// </summary>
    void OnClickClose()
    {
        MT.Track("getCrown", 1);
        DOTween.Kill(WJUtils.FindComponent<Image>(gameObject, "playAds"));

        if (AnEndCallback != null)
        {           
            AnEndCallback(this, false);
        }
    }

    void MoveClosePanel()
    {
        MoveOutAndDestroy(0.3f);
    }

    void FadeClosePanel()
    {
        FadeOutAndDestroy(0.3f);
    }
    #endregion
}
