/*
 * Shows the failed piece and the jigsaw's progress, then counts down 10 seconds on a fill bar. A
 * timeout or a tap on the mask closes with false. The continue button stops the countdown and
 * plays a reward video, and when the video closes, the panel closes with whether its key was
 * unlocked. Close passes that result once to Event_Continue, which the creator must set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拼图失败后的继续界面：10 秒倒计时，看激励视频可继续当前拼块
/// </summary>
public class JigsawContinue : EffectWidget
{
    public int mAllGarde;
    public ED_Void_B Event_Continue;
    public JigaswTemplate mJigaswTemplate;
    public JigaswModelueTemplate mJigaswModelueTemplate;

    /// <summary>
    /// 倒计时结束、点击蒙版和视频关闭都会关闭界面，只回调一次
    /// </summary>
    bool isCloseThis;

    Image mProgress;

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        WJUtils.FindComponent<Text>(gameObject, "plan").text = mAllGarde + "/" + mJigaswTemplate.ModuleMapCount;
        WJUtils.FindComponent<RawImage>(gameObject, "MapIcon").texture = Common_Locality.GetJigaswTexture(mJigaswModelueTemplate.LoseTexture);
        WJUtils.FindComponent<Button>(gameObject, "Btn_Continue").onClick.AddListener(OnClickContinue);

        mProgress = WJUtils.FindComponent<Image>(gameObject, "Progress");
        mProgress.fillAmount = 1;
        // Fill runs linearly from 1 to 0 over 10 seconds; the tween is tagged with mProgress so
        // Kill(mProgress) can stop it.
        DOTween.To(() => mProgress.fillAmount, f => { mProgress.fillAmount = f; }, 0, 10).SetEase(Ease.Linear).SetId(mProgress).OnComplete(() =>
        {
            Close(false);
        });

        WJUtils.FindComponent<UGUIEvent>(gameObject, "mask").onPointerClick += (ed) =>
        {
            Close(false);
        };
    }

    void OnClickContinue()
    {
        // The countdown stops first, so it cannot close the panel while the video plays.
        DOTween.Kill(mProgress);
        WJUtils.OnGetFreeRewardVideoClose += OnGetFreeRewardVideoClose;
        // The video key includes the jigsaw key, so each jigsaw has its own unlock key.
        WJUtils.PlayGetFreeRewardVideo("getJigsawLife_" + mJigaswTemplate.key);
    }

    void OnGetFreeRewardVideoClose(string getFreeLockKey, int rewarded)
    {
        // The handler removes itself first, so it acts on a single video close.
        WJUtils.OnGetFreeRewardVideoClose -= OnGetFreeRewardVideoClose;
        Close(WJUtils.IsGetFreeUnlocked(getFreeLockKey));
    }

    void Close(bool isContinue)
    {
        // Timeout, mask tap and video close can all reach this method; only the first one closes
        // the panel and calls Event_Continue.
        if (isCloseThis)
        {
            return;
        }
        isCloseThis = true;
        DOTween.Kill(mProgress);
        PanelManager.ClosePanel(this, PanelManager.CloseType.MoveOutAndDestroy, 0.3f);
        Event_Continue(isContinue);
    }
}
