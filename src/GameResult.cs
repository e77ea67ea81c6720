/*
 * Builds and drives the end-of-level result screen for one map and grade, then hands control back
 * through events. On start it runs the map's comma-separated game-over codes for side effects. It
 * then wires child widgets and buttons, picks the icon and the Next or Finish button from the
 * grade, and plays the intro animation. The cross-promo area opens right away unless a gift or
 * unlock popup was queued, in which case that popup's callback opens it. Back, Next and Retry
 * first flush the pending crown tracking through OnClose, then raise Event_Back, Event_ResultNext
 * or Event_ResultRetry; the reward-video path raises the retry event with tips turned off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;

public class GameResult : EffectWidget
{

    /// <summary>
    /// Must be assigned before start; InitData, InitInfo and both click handlers read its
    /// GameOverManage and icon names without a null check.
    /// </summary>
    public MapTemplate mMapTemplate;
    /// <summary>
    /// Result grade. 0 counts as a failure: failure counters grow and only Retry stays visible. 1
    /// to 3 choose matching icons, and 4 adds the crown, confetti and applause.
    /// </summary>
    public int mGarde;

    /// <summary>
    /// Forwarded as the retry event's argument by ClickRetry; a successful reward video clears it.
    /// </summary>
    public bool IsShowTipsBtn;
    /// <summary>
    /// Set by game-over codes 5 and 7 when a popup will open the cross-promo later through
    /// ShowSpecialType, so InitPostion must not open it too.
    /// </summary>
    bool isPopupCrossPromo = false;
    /// <summary>
    /// Becomes -1 once a getCrown event is sent, so each screen sends at most one: 0 from the ad
    /// click or 1 from closing.
    /// </summary>
    int IsClickAds = 1;
    /// <summary>
    /// True only when a playAds button exists; it lets OnClose report an ignored crown offer.
    /// </summary>
    bool isSendMT = false;


    RectTransform mSp_Log;

    RectTransform mCarPanel;
    RawImage mMapIcon;
    StarControl mStarControl;
    RectTransform mSp_Effect;

    Animator mAnimator;
    TweenScale mSc_Tween;


    ParticleSystem confettiLeft;
    ParticleSystem confettiRight;
    RectTransform mSp_Crown;
    RectTransform mcrown_on;
    RectTransform mcrown_off;

    RectTransform mCrossPos;
    RectTransform mBtnPanel;
    RectTransform mMoveTager;
    Button mBtn_Shera;

    Button mBtn_Retry;
    Button mBtn_Next;
    Button mBtn_Finish;
    Button Btn_Back;

    GameObject CopyCar;
    StarControl CopyStarControl;

    public ED_Void Event_ResultNext;

    public ED_Void Event_Back;

    public ED_Void_B Event_ResultRetry;
    /// <summary>
    /// No extra setup; the base class handles awake.
    /// </summary>
    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
    }

    /// <summary>
    /// Order matters: InitData settles isPopupCrossPromo before InitPostion reads it, and InitUI
    /// must resolve the widgets before InitEvent, InitInfo and InitPostion use them.
    /// </summary>
    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        InitData();
        InitUI();
        InitEvent();
        InitInfo();
        InitPostion();
    }
    private void OnClose()
    {
        // Runs only when the crown ad button existed and no getCrown event has gone out yet, which
        // records a close without watching the ad.
        if (IsClickAds != -1 && isSendMT == true)
        {
            MT.Track("getCrown", 1);
            IsClickAds = -1;
        }
    }

    void InitData()
    {
        // Every token runs its case in order, so a duplicated code runs twice; unknown tokens and
        // "3" do nothing, and "4" is handled by the click handlers.
        string[] overStr = mMapTemplate.GameOverManage.Split(',');
        foreach (string str in overStr)
        {
            switch (str)
            {
                case "0":
                    {
                        // Tracks a failure streak: three grade-0 results in a row leave the count
                        // at 3, and any graded result resets it to 0.
                        if (mGarde == 0)
                        {
                            GameArchives.ContinuousFailureCount += 1;
                        }
                        else
                        {
                            GameArchives.ContinuousFailureCount = 0;
                        }
                        break;
                    }
                case "1":
                    {
                        if (mGarde > 0 && GameArchives.IsAuditPackage() == false || GameArchives.IsDomesticAdChannel() == false)
                        {
                            // The PlayerPrefs flag limits notification registration to once per
                            // install, whatever the grade.
                            if (PlayerPrefs.GetInt("hasRegisterNotification", 0) == 0)
                            {
                                PlayerPrefs.SetInt("hasRegisterNotification", 1);
                                WJUtils.RegisterNotification();
                            }
                        }
                        break;
                    }
                case "2":
                    {
                        
                            if (mGarde > 0 && GameArchives.IsAuditPackage() == false || GameArchives.IsDomesticAdChannel() == false)
                            {
                                Common.ShowFirstTimeRate();
                            }
                        
                        break;
                    }
                case "3":
                    {
                        break;
                    }
                case "5":
                    {
                        if (mMapTemplate != null && mGarde > 0)
                        {
                            // Opens the gift panel only when SaveReceiveAwardTips returns true;
                            // the panel's end callback then opens the cross-promo.
                            if (GameArchives.SaveReceiveAwardTips(mMapTemplate, 0, 2))
                            {
                                GiftPanel gp = Common.InstantiateDump("UI/Prefab/GiftPanel", GameObject.Find("Canvas")).AddComponent<GiftPanel>();
                                gp.AnEndCallback += ShowSpecialType;
                                isPopupCrossPromo = true;
                            }
                        }
                        break;
                    }
                case "6":
                    {
                        if (mMapTemplate != null && mGarde > 0)
                        {
                            MT.LogCustomEvent("level " + mMapTemplate.MapIndex + " reached");
                        }
                        break;
                    }
                case "7":
                    {
                        // The shown-once flag is set only when the top tips panel exists. The
                        // unlock popup is created either way, and its callback opens the
                        // cross-promo.
                        if (GameArchives.IsPopupEndlessUnlock != 1 && mGarde > 0)
                        {
                            if (TopTipsPanel.sTopTipsPanel)
                            {
                                GameArchives.IsPopupEndlessUnlock = 1;
                                TopTipsPanel.sTopTipsPanel.AddText(Common.GetString("@1074"));
                            }
                            JigsawUnlockTips.Create(ShowSpecialType);
                            isPopupCrossPromo = true;
                        }
                        break;
                    }
                case "8":
                    {
                        FacebookEventHelper.LogCustomEvent("fb_mobile_tutorial_completion");
                        break;
                    }
                default:
                    break;
            }
        }

    }

    /// <summary>
    /// Resolves child widgets by name and hooks the animation-event callbacks. Every FindComponent
    /// result except playAds is used without a null check.
    /// </summary>
    void InitUI()
    {
        mCrossPos = WJUtils.FindComponent<RectTransform>(gameObject, "CrossPos");

        mCarPanel = WJUtils.FindComponent<RectTransform>(gameObject, "Car");
        mMapIcon = WJUtils.FindComponent<RawImage>(gameObject, "MapIcon");
        mStarControl = WJUtils.FindComponent<StarControl>(gameObject, "StarControl");
        mBtn_Shera = WJUtils.FindComponent<Button>(gameObject, "btn_shera");
        if (GameArchives.IsAuditPackage() == true)
        {
            mBtn_Shera.gameObject.SetActive(false);
        }
        mSp_Log = WJUtils.FindComponent<RectTransform>(gameObject, "log");
        Image logImage = WJUtils.FindComponent<Image>(gameObject, "low");
        logImage.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1079"));
        // The "low" image shows only for failed results, that is grade 0 or below.
        logImage.gameObject.SetActive(mGarde <= 0);
        mBtnPanel = WJUtils.FindComponent<RectTransform>(gameObject, "Btn");
        mMoveTager = WJUtils.FindComponent<RectTransform>(gameObject, "moveTager");
        mBtn_Retry = WJUtils.FindComponent<Button>(gameObject, "btn_retry");
        mBtn_Next = WJUtils.FindComponent<Button>(gameObject, "btn_next");
        mBtn_Finish = WJUtils.FindComponent<Button>(gameObject, "btn_finish");


        Btn_Back = WJUtils.FindComponent<Button>(gameObject, "btn_back");
        mSp_Effect = WJUtils.FindComponent<RectTransform>(gameObject, "sp_effect");
        mSc_Tween = WJUtils.FindComponent<TweenScale>(gameObject, "btn_next");
        mAnimator = gameObject.GetComponent<Animator>();
        UGUIAnimationEvent effectEvent = gameObject.GetComponent<UGUIAnimationEvent>();
        // These names must match the events in the animator clip; the clip's frames then drive the
        // star fill and the sounds.
        effectEvent.SetCallBackEvent("PlayStarTween", PlayStarTween);
        effectEvent.SetCallBackEvent("PlaySound", PlaySound);
        effectEvent.SetCallBackEvent("PlaySoundShake", PlaySoundShake);

        mSp_Crown = WJUtils.FindComponent<RectTransform>(gameObject, "crown");
        mcrown_on = WJUtils.FindComponent<RectTransform>(gameObject, "crown_on");
        mcrown_off = WJUtils.FindComponent<RectTransform>(gameObject, "crown_off");

        confettiLeft = WJUtils.FindComponent<ParticleSystem>(gameObject, "confettiLeft");
        confettiRight = WJUtils.FindComponent<ParticleSystem>(gameObject, "confettiRight");

        CopyCar = WJUtils.FindGameObjectByName(gameObject, "CopyCar");
        CopyStarControl = WJUtils.FindComponent<StarControl>(CopyCar, "StarControl");

        Button playAdsBtn = WJUtils.FindComponent<Button>(gameObject, "playAds");
        if (playAdsBtn != null)
        {
            isSendMT = true;
            playAdsBtn.onClick.AddListener(InitRewardVideo);
        }

        // Only grade 4 lights the crown. Grades 0–3 show it off, and any other value leaves both
        // objects as the prefab set them.
        if (mGarde >= 0 && mGarde < 4)
        {
            mcrown_on.gameObject.SetActive(false);
            mcrown_off.gameObject.SetActive(true);
        }
        else if (mGarde == 4)
        {
            mcrown_on.gameObject.SetActive(true);
            mcrown_off.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Grades 1–4 show exactly one of Next or Finish. Next appears only when a real next map
    /// exists, and Finish appears after the last map.
    /// </summary>
    void InitInfo()
    {
        MapTemplate nextTemplate = null;
        switch (mGarde)
        {
            case 0:
                {
                    // Failure hides both forward buttons, leaving Retry and Back.
                    mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconZero);
                    mBtn_Next.gameObject.SetActive(false);
                    mBtn_Finish.gameObject.SetActive(false);
                    break;
                }
            case 1:
                {
                    mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconOne);
                    nextTemplate = GameArchives.GetNextMapTemp(mMapTemplate);
                    mBtn_Next.gameObject.SetActive(nextTemplate != null && nextTemplate.IsNull == false);
                    mBtn_Finish.gameObject.SetActive(nextTemplate == null || nextTemplate.IsNull == true);
                    break;
                }
            case 2:
                {
                    mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconTwo);
                    nextTemplate = GameArchives.GetNextMapTemp(mMapTemplate);
                    mBtn_Next.gameObject.SetActive(nextTemplate != null && nextTemplate.IsNull == false);
                    mBtn_Finish.gameObject.SetActive(nextTemplate == null || nextTemplate.IsNull == true);
                    break;
                }
            case 3:
                {
                    mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconThree);
                    // Grades 3 and 4 enable the glow effect and the scale pulse on the Next
                    // button.
                    mSp_Effect.gameObject.SetActive(true);
                    nextTemplate = GameArchives.GetNextMapTemp(mMapTemplate);
                    mBtn_Next.gameObject.SetActive(nextTemplate != null && nextTemplate.IsNull == false);
                    mBtn_Finish.gameObject.SetActive(nextTemplate == null || nextTemplate.IsNull == true);
                    mSc_Tween.enabled = true;
                    break;
                }
            case 4:
                {
                    // Grade 4 reuses the three-star icon; the crown and applause set it apart.
                    mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconThree);
                    mSp_Effect.gameObject.SetActive(true);
                    nextTemplate = GameArchives.GetNextMapTemp(mMapTemplate);
                    mBtn_Next.gameObject.SetActive(nextTemplate != null && nextTemplate.IsNull == false);
                    mBtn_Finish.gameObject.SetActive(nextTemplate == null || nextTemplate.IsNull == true);
                    mSc_Tween.enabled = true;
                    Common.PlaySoundEffect("SFX:applause");
                    Common.PlaySoundEffect("SFX:firework");
                    break;
                }

        }
        Text giftTxt = WJUtils.FindComponent<Text>(gameObject, "lb_gift");
        // The gift label is always hidden here; ClickSheraBtn only swaps its text temporarily.
        giftTxt.gameObject.SetActive(false);
    }


    void InitEvent()
    {
        Btn_Back.onClick.AddListener(OnClickBack);
        mBtn_Next.onClick.AddListener(ClickNext);
        mBtn_Retry.onClick.AddListener(ClickRetry);
        // Finish and Next share one handler, so both raise Event_ResultNext.
        mBtn_Finish.onClick.AddListener(ClickNext);
        mBtn_Shera.onClick.AddListener(ClickSheraBtn);
    }

    /// <summary>
    /// The first ad click sends getCrown 0, so OnClose's value 1 is never sent afterwards.
    /// </summary>
    void InitRewardVideo()
    {

        if (IsClickAds != -1)
        {
            MT.Track("getCrown", 0);
            IsClickAds = -1;
        }
        if (WJUtils.IsGetFreeRewardVideoReady(false, string.Empty))
        {
            // Subscribes before playing so the close callback cannot be missed; the handler
            // unsubscribes itself.
            WJUtils.OnGetFreeRewardVideoClose += this.TipsRewardVideoAndGameAgin;
            WJUtils.PlayGetFreeRewardVideo("getCrownTips", true);
            MT.TrackADS(MT.ADS_ACTION.click, MT.ADS_LOC.Lev_WINCrownPlus, MT.ADS_FAILED.None);
        }
        else
        {
            // When no video is ready, the player sees a tip and tracking logs NotReady.
            PopupTipsPanel.PopupTips(Common.GetString("@1052"));
            MT.TrackADS(MT.ADS_ACTION.show, MT.ADS_LOC.Lev_WINCrownPlus, MT.ADS_FAILED.NotReady);
        }
    }

    private void TipsRewardVideoAndGameAgin(string getFreeLockKey, int rewarded)
    {
        // Unsubscribing first makes the handler run only once per play.
        WJUtils.OnGetFreeRewardVideoClose -= this.TipsRewardVideoAndGameAgin;
        if (WJUtils.IsGetFreeUnlocked(getFreeLockKey))
        {
            // Stores the award before the retry is raised and consumes it after. The retry is
            // raised with tips false, since the reward replaces the tips path.
            GameArchives.SaveReceiveAwardTips(mMapTemplate, 1, 3);
            IsShowTipsBtn = false;
            ClickAdsRetry(false);
            GameArchives.UseReceiveAwardTips(mMapTemplate);
        }
        else
        {
            MT.TrackADS(MT.ADS_ACTION.show, MT.ADS_LOC.Lev_WINCrownPlus, MT.ADS_FAILED.UserCancel);
        }
    }

    public void PlayStarTween()
    {
        // Grade 4 is shown as three stars plus confetti, so 4 becomes 3 while grades 0–3 pass
        // through unchanged.
        mStarControl.SetStarCount(mGarde == 4 ? mGarde - 1 : mGarde);
        if (mGarde == 4)
        {
            confettiLeft.Play();
            confettiRight.Play();
        }
    }

    public void PlaySound()
    {
        Common.PlaySoundEffect("SFX:slide");
    }

    public void PlaySoundShake()
    {
        Common.PlaySoundEffect("SFX:shake");
    }

    void InitPostion()
    {
        // The intro clip plays for every result; its animation events call PlayStarTween and the
        // sounds.
        mAnimator.Play("result_00");

        if (!isPopupCrossPromo)
        {
            ShowCommonType();
        }

    }

    void HideCrossPromo()
    {
        HideCrossPromoView();
    }

    void ShowCommonType()
    {
        Common.slastShowChartBoostLocation = 5;
        // Converts the anchor's canvas size to screen pixels. Example: sizeDelta.x 400 on an
        // 800-wide canvas and a 1600-pixel screen gives 800, shrunk to 760 by the 0.95 factor
        // below.
        float w = mCrossPos.sizeDelta.x / mCanvasScaler.rect.width * Screen.width;
        float h = mCrossPos.sizeDelta.y / mCanvasScaler.rect.height * Screen.height;

        // Normalized position from the left and bottom. Anchored x 0 gives 0.5, and anchored y
        // −300 on a 1000-high canvas gives (500−300)/1000 = 0.2. The Abs makes offsets above and
        // below centre give the same value.
        float x = (mCrossPos.anchoredPosition.x + mCanvasScaler.rect.width * 0.5f) / mCanvasScaler.rect.width;
        float y = (mCanvasScaler.rect.height * 0.5f - Mathf.Abs(mCrossPos.anchoredPosition.y)) / mCanvasScaler.rect.height;
        w *= 0.95f;
        h *= 0.95f;
        // When the view opens, the move target shifts to x = 100 and tracking logs 0; otherwise it
        // logs 1.
        if (ShowCrossPromoView(x, y, w, h, 0f))
        {
            if (mMoveTager == null)
            {
                mMoveTager = WJUtils.FindComponent<RectTransform>(gameObject, "moveTager");
            }
            mMoveTager.anchoredPosition = new Vector2(100f, 0);
            MT.Track("showCross", 0, 2);
        }
        else
        {
            MT.Track("showCross", 1, 2);
        }
    }

    void ShowSpecialType()
    {
        Common.slastShowChartBoostLocation = 5;
        // Nothing is shown unless the promo view is ready, and in that case only the failure is
        // tracked.
        if (CrossPromoView._instance.IsReady())
        {
            // Slides the move target to x = 100 over 0.3 s first, and only then opens the
            // cross-promo view.
            DOTween.To(() => { return mMoveTager.anchoredPosition.x; }, a => { mMoveTager.anchoredPosition = new Vector2(a, 0); }, 100f, 0.3f)
           .OnComplete(() =>
          {
              // Uses the same canvas-to-screen conversion as ShowCommonType.
              float w = mCrossPos.sizeDelta.x / mCanvasScaler.rect.width * Screen.width;
              float h = mCrossPos.sizeDelta.y / mCanvasScaler.rect.height * Screen.height;

              float x = (mCrossPos.anchoredPosition.x + mCanvasScaler.rect.width * 0.5f) / mCanvasScaler.rect.width;
              float y = (mCanvasScaler.rect.height * 0.5f - Mathf.Abs(mCrossPos.anchoredPosition.y)) / mCanvasScaler.rect.height;
              w *= 0.95f;
              h *= 0.95f;
              ShowCrossPromoView(x, y, w, h, 0f);
              MT.Track("showCross", 0, 2);
          });
        }
        else
        {
            MT.Track("showCross", 1, 2);
        }
    }

    void OnClickBack()
    {
        OnClose();
        TopTipsPanel.sTopTipsPanel.Hide();
        if (Event_Back != null)
        {
            Event_Back();
        }
    }

    void ClickNext()
    {
        OnClose();
        TopTipsPanel.sTopTipsPanel.Hide();

        // Code "4" keeps a separate failure streak for tips, updated only when the player leaves
        // by Next or Finish (here) or Retry.
        string[] overStr = mMapTemplate.GameOverManage.Split(',');
        foreach (string str in overStr)
        {
            switch (str)
            {
                case "4":
                    {
                        if (mGarde == 0)
                        {
                            GameArchives.TipsContinuousFailureCount += 1;
                        }
                        else
                        {
                            GameArchives.TipsContinuousFailureCount = 0;
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        if (Event_ResultNext != null)
        {
            Event_ResultNext();
        }
    }

    void ClickSheraBtn()
    {
        HideCrossPromo();
        // Saves the car panel's height, then centres it and hides the buttons so the snapshot
        // shows only the result card. Every change is undone after sharing.
        float holdY = mCarPanel.anchoredPosition.y;
        mCarPanel.anchoredPosition = Vector2.zero;
        mBtnPanel.gameObject.SetActive(false);
        mBtn_Shera.gameObject.SetActive(false);

        mSp_Log.gameObject.SetActive(true);

        Text giftTxt = WJUtils.FindComponent<Text>(gameObject, "lb_gift");
        string str = giftTxt.text;
        // The gift text is blanked for the capture and restored at the end.
        giftTxt.text = string.Empty;
        string imagePath = Application.persistentDataPath + "/_lastSnapShoot.png";
        // Removes the previous snapshot so the file always holds the current capture.
        if (File.Exists(imagePath))
        {
            File.Delete(imagePath);
        }
        // Captures a region sized to the car panel, with sizes truncated to int. The texture is
        // destroyed once its PNG bytes are written.
        Texture2D tex2d = Common.Snapshoot((int)mCarPanel.sizeDelta.x, (int)mCarPanel.sizeDelta.y, 0, 0);
        File.WriteAllBytes(imagePath, tex2d.EncodeToPNG());
        Destroy(tex2d);
        // Passing results share one message and failures another; both attach the saved image
        // path.
        if (mGarde > 0)
        {
            NCUtils.ShareMore(StringsTemplate.Tem("@1018").text, "http://share.example/app", imagePath);
        }
        else
        {
            NCUtils.ShareMore(StringsTemplate.Tem("@1073").text, "http://share.example/app", imagePath);
        }
        mCarPanel.anchoredPosition = new Vector2(0, holdY);
        mBtnPanel.gameObject.SetActive(true);
        mBtn_Shera.gameObject.SetActive(true);
        mSp_Log.gameObject.SetActive(false);
        giftTxt.text = str;

        // Reopens the cross-promo that the share step hid at its start.
        ShowCommonType();
    }

    /// <summary>
    /// The default of true is the tips variant; only the reward-video path passes false.
    /// </summary>
    void ClickAdsRetry(bool isTips = true)
    {
        if (Event_ResultRetry != null)
        {
            Event_ResultRetry(isTips);
        }

    }

    void ClickRetry()
    {
        OnClose();
        TopTipsPanel.sTopTipsPanel.Hide();

        string[] overStr = mMapTemplate.GameOverManage.Split(',');
        foreach (string str in overStr)
        {
            switch (str)
            {
                case "4":
                    {
                        if (mGarde == 0)
                        {
                            GameArchives.TipsContinuousFailureCount += 1;
                        }
                        else
                        {
                            GameArchives.TipsContinuousFailureCount = 0;
                        }
                        break;
                    }
                default:
                    break;
            }
        }
        // Raises retry with tips on or off as IsShowTipsBtn says.
        ClickAdsRetry(IsShowTipsBtn);
    }

    void AlphaTween(RectTransform tran)
    {
        CanvasGroup cg = tran.GetComponent<CanvasGroup>();
        cg.alpha = 0;
        // Kills any earlier fade tagged with this CanvasGroup so two tweens do not fight over
        // alpha; the new fade runs 0→1 over 0.4 s.
        DOTween.Kill(cg);
        DOTween.To(() => { return 0; }, a => { cg.alpha = a; }, 1, 0.4f).SetId(cg).SetDelay(0);
    }

    void PostionTween(RectTransform tran, float startPos, float endPos)
    {
        tran.gameObject.SetActive(true);
        // Activates the object, then tweens only y from startPos to endPos over 0.4 s, keeping the
        // current x. The tween is tagged with the transform so it can be killed.
        DOTween.To(() => { return startPos; }, a => { tran.anchoredPosition = new Vector2(tran.anchoredPosition.x, a); }, endPos, 0.4f).SetId(tran);
    }
}
