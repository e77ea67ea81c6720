/*
 * Runs the home screen: it sets up buttons for settings, sharing, GDPR, audio toggles and the
 * ad-free purchase, and opens map selection on tap. Setup runs in SuperOnAwake. The tap-to-play
 * hook and the cross-promotion popup are attached by animation events, so taps count only once the
 * intro animation reaches that point. The cross-promotion view is placed from the CrossPos rect,
 * hidden while settings are open, shown again when they close, and hidden when the screen is
 * destroyed. Audit builds hide the button row.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using System;
using System.Text;


public class GameHome : EffectWidget
{
    private System.Action onClose;

    #region 界面填充
    Button mRestoreBtn;
    Image mSoundBtn;
    Image mMusicBtn;
    GameObject mSettingGroup;
    GameObject AllSettingBtn;

    RectTransform mCrossPos;

    bool mIsSettingOpened;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        InitUI();
        InitGDPR();
        InitSetting();
        InitStore();
    }

    private void InitUI()
    {
        mCrossPos = WJUtils.FindComponent<RectTransform>(gameObject, "CrossPos");

        gameObject.GetComponent<UGUIAnimationEvent>().SetCallBackEvent("AddToPlayEvent", AddToPlayEvent);
        gameObject.GetComponent<UGUIAnimationEvent>().SetCallBackEvent("PopupCrossPromo", PopupCrossPromo);

        // Audit packages swap the PerfectLine texture for a localized one and hide the Buttons
        // group.
        if (GameArchives.IsAuditPackage())
        {
            WJUtils.FindComponent<RawImage>(gameObject, "PerfectLine").texture = Common_Locality.GetOtherTexture(Common.GetString("@1059"));
        }

        if (GameArchives.IsAuditPackage())
        {
            WJUtils.FindGameObjectByNameInAllChildren(gameObject, "Buttons").gameObject.SetActive(false);
        }
        else
        {
            DestroyImmediate(WJUtils.FindComponent<Button>(gameObject, "GameCenter").gameObject);

            WJUtils.FindComponent<Button>(gameObject, "Setting").onClick.AddListener(OnClickSetting);
            WJUtils.FindComponent<Button>(gameObject, "Share").onClick.AddListener(OnClickShare);

            if (GameArchives.IsIphoneXSeries())
            {
                // On iPhone X series screens, both the button row and the tap prompt move 85 units
                // lower.
                WJUtils.FindGameObjectByNameInAllChildren(gameObject, "Buttons").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-0.2f, -270 - 85, 0);
                WJUtils.FindGameObjectByNameInAllChildren(gameObject, "taptoplay").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-0.2f, -202.5f - 85, 0);
            }
        }
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

    }

    void AddToPlayEvent()
    {
        WJUtils.FindComponent<UGUIEvent>(gameObject, "mask").onPointerClick += OnTouchTapPlay;
    }

    /// <summary>
    /// Converts CrossPos from canvas units to screen pixels for width and height, and to fractions
    /// of the canvas for position. Example: a 750x1334 canvas on a 1080x1920 screen, size 300x200
    /// at (0, -300), gives w 432, h about 288, x 0.5 and y about 0.275. y uses the absolute offset,
    /// so positions above and below the centre give the same value.
    /// </summary>
    void PopupCrossPromo()
    {
        Common.slastShowChartBoostLocation = 3;

        float w = mCrossPos.sizeDelta.x / mCanvasScaler.rect.width * Screen.width;
        float h = mCrossPos.sizeDelta.y / mCanvasScaler.rect.height * Screen.height;
        float x = (mCrossPos.anchoredPosition.x + mCanvasScaler.rect.width / 2) / mCanvasScaler.rect.width;
        float y = (mCanvasScaler.rect.height / 2 - Mathf.Abs(mCrossPos.anchoredPosition.y)) / mCanvasScaler.rect.height;

        bool isSuccess = ShowCrossPromoView(x, y, w, h);

        if (isSuccess)
        {
            MT.Track("showCross", 0, 1);
        }
        else
        {
            MT.Track("showCross", 1, 1);
        }
    }

    void InitGDPR()
    {
        // The GDPR button works only in the EU and is hidden elsewhere.
        if (Gdpr.IsEu())
        {
            WJUtils.FindComponent<Button>(gameObject, "gdpr").onClick.AddListener(OnClickGDPR);
        }
        else
        {
            WJUtils.FindComponent<Button>(gameObject, "gdpr").gameObject.SetActive(false);
        }
    }


    void InitSetting()
    {
        AllSettingBtn = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "AllSettingBtn");
        mSettingGroup = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "SettingMask");
        mSettingGroup.SetActive(false);

        AllSettingBtn.SetActive(false);//设置的遮罩

        // A press on the settings mask closes the settings through the same toggle.
        mSettingGroup.GetComponent<UGUIEvent>().onPointerDown += (ed) =>
        {
            OnClickSetting();
        };

        mSoundBtn = WJUtils.FindComponent<Image>(gameObject, "sound");
        mSoundBtn.GetComponent<Button>().onClick.AddListener(OnClickSound);

        // The sprite follows the saved flag, with the same mapping as OnClickSound.
        mSoundBtn.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.IsHaveSoundEffect ? "Setting_Mute" : "Setting_Unmute");

        mMusicBtn = WJUtils.FindComponent<Image>(gameObject, "music");
        mMusicBtn.GetComponent<Button>().onClick.AddListener(OnClickMusic);

        mMusicBtn.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, WJSound2D.MuteBackground ? "Icon_musicoff" : "Icon_musicon");
    }
   
    void InitStore()
    {
        WJUtils.FindComponent<Image>(gameObject, "NoAds").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1057"));

        // The rate button shows only once ads are removed. The purchase button hides when ads are
        // removed, in audit builds, or on domestic ad channels.
        WJUtils.FindComponent<Button>(gameObject, "Appraise").gameObject.SetActive(Common.IsAdsRemoved());
        WJUtils.FindComponent<Button>(gameObject, "NoAds").gameObject.SetActive(!Common.IsAdsRemoved() && !GameArchives.IsAuditPackage() && !GameArchives.IsDomesticAdChannel());

        WJUtils.FindComponent<Button>(gameObject, "Appraise").onClick.AddListener(OnClickAppraise);

        WJUtils.FindComponent<Button>(gameObject, "NoAds").onClick.AddListener(OnClickNoAds);

        mRestoreBtn = WJUtils.FindComponent<Button>(gameObject, "restore");
        mRestoreBtn.onClick.AddListener(OnClickRestore);

        // The restore button keeps its listener but stays hidden.
        mRestoreBtn = WJUtils.FindComponent<Button>(gameObject, "restore");
        mRestoreBtn.gameObject.SetActive(false);
    }

    void OnTouchTapPlay(UnityEngine.EventSystems.PointerEventData ed)
    {
        // Removes this handler from the tapped object, so a second tap cannot open another map
        // panel.
        ed.pointerPress.GetComponent<UGUIEvent>().onPointerClick -= OnTouchTapPlay;

        PanelManager.Create<MapClassPanel>("MapClassPanel", GameObject.Find("Canvas"), (panel) =>
        {
            panel.FromType = 1;
        }, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine, null, 0);

        if (onClose != null)
        {
            onClose.Invoke();
        }
    }
 
    /// <summary>
    /// Hides the play prompt and buttons so they stay out of the screenshot. It replaces the
    /// previous snapshot file, captures the main camera at canvas size, writes a PNG, frees the
    /// texture, and shares the file with a localized text and a link. Then it shows the hidden
    /// items again.
    /// </summary>
    void OnClickShare()
    {
        RectTransform UIRectTransform = GameObject.Find("Canvas").GetComponent<RectTransform>();

        RectTransform mButtonsbg = WJUtils.FindComponent<RectTransform>(gameObject, "Buttons");
        RectTransform mPlay = WJUtils.FindComponent<RectTransform>(gameObject, "taptoplay");
        mPlay.gameObject.SetActive(false); mButtonsbg.gameObject.SetActive(false);

        string path = Application.persistentDataPath + "/_lastSnapShoot.png";
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        Texture2D image = Common.Snapshoot(Camera.main, (int)UIRectTransform.sizeDelta.x, (int)UIRectTransform.sizeDelta.y);
        File.WriteAllBytes(path, image.EncodeToPNG());
        Destroy(image);

        NCUtils.ShareMore(StringsTemplate.Tem("@1018").text, "https://share.example/drawgame", path);
        mButtonsbg.gameObject.SetActive(true); mPlay.gameObject.SetActive(true);

    }

    void OnClickGameCenter()
    {
        Social.ShowLeaderboardUI();
    }
   
    void OnClickAppraise()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.drawgame");
    }

    void OnClickNoAds()
    {
        // Source 0 marks the home screen. Step 1 is tracked at the start; step 2 and the price as
        // "amount.currency" are tracked on success. Ads are then removed, and InitStore refreshes
        // button visibility.
        GameArchives.IAPNoAdsFrom = 0;
        MT.Track("iap", 1, string.Empty, GameArchives.IAPNoAdsFrom);
        WJUtils.InAppPurchase(9002, StoreTemplate.Tem("NoAds").IapId, (int callbackTag, string callbackValue)=> 
        {
            MT.Track("iap", 2, string.Empty, GameArchives.IAPNoAdsFrom);
            MT.Track("pay", GameArchives.IAPNoAdsFrom, "NoAds", Common.GetProductNumericPriceByIapId(callbackValue, true) + "." + Common.GetProductCurrencyCodeByIapId(callbackValue));

            WJUtils.SetAdsRemoved(true);
            WJUtils.HideAds();
            InitStore();
        });
    }

    void OnClickRestore()
    {
        // Ads are removed only when the callback tag is 9001 and the value is "R".
        WJUtils.InAppRestore(9001, (int callbackTag, string callbackValue) =>
        {
            if (callbackTag == 9001)
            {
                if (callbackValue == "R")
                {
                    WJUtils.SetAdsRemoved(true);
                    WJUtils.HideAds();
                    InitStore();
                }
            }
        });
    }

    /// <summary>
    /// Toggles the settings group and its mask. Closing shows the cross-promotion view again with
    /// the same placement as PopupCrossPromo, and opening hides it.
    /// </summary>
    void OnClickSetting()
    {
        mIsSettingOpened = !mIsSettingOpened;

        mSettingGroup.SetActive(mIsSettingOpened);
        AllSettingBtn.SetActive(mIsSettingOpened);

        if (mIsSettingOpened == false)
        {

            Common.slastShowChartBoostLocation = 3;

            float w = mCrossPos.sizeDelta.x / mCanvasScaler.rect.width * Screen.width;
            float h = mCrossPos.sizeDelta.y / mCanvasScaler.rect.height * Screen.height;
            float x = (mCrossPos.anchoredPosition.x + mCanvasScaler.rect.width / 2) / mCanvasScaler.rect.width;
            float y = (mCanvasScaler.rect.height / 2 - Mathf.Abs(mCrossPos.anchoredPosition.y)) / mCanvasScaler.rect.height;
            ShowCrossPromoView(x, y, w, h);
        }
        else
        {
            HideCrossPromoView();
        }
    }

    void OnClickSound()
    {
        Common.IsHaveSoundEffect = !Common.IsHaveSoundEffect;
        mSoundBtn.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.IsHaveSoundEffect ? "Setting_Mute" : "Setting_Unmute");
    }

    void OnClickMusic()
    {
        WJSound2D.MuteBackground = !WJSound2D.MuteBackground;
        mMusicBtn.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, WJSound2D.MuteBackground ? "Icon_musicoff" : "Icon_musicon");
    }

    void OnClickGDPR()
    {
        // Clears TopGdprTips.isshow before switching to the GDPR flow.
        TopGdprTips.isshow = false;

        Gdpr.ChangeToThis(1, ApplicationScene.StartGame, ApplicationScene.GDPR_MT);
    }

    #endregion

    void Update()
    {
        // Pressing z logs the counter one second later and increments it each time.
        if (Input.GetKeyDown("z"))
	    {
            Invoke("LogDebugCounter", 1);
        }
    }
    protected void OnDestroy()
    {
        // Keeps the cross-promotion view from staying up after the home screen is gone.
        HideCrossPromoView(); 
    }
    int debugCounter;
    void LogDebugCounter()
    {
        Debug.Log(debugCounter++);
    }
}
