/*
 * Starts the app and then records ad, purchase and consent events. On awake the inherited setup
 * runs, Initialize configures services and settings, StartGame loads the game scene, tracking is
 * stopped if a consent check fails, and handlers are attached to the WJUtils events. Each ad
 * handler turns a location code in Common.slastShowChartBoostLocation, or a reward lock key, into
 * numeric arguments passed to MT. OnApplicationFocus records when the app loses focus and queues
 * the reminder notifications again.
 */
using UnityEngine;
using System;
using TORVILOR;
using DG.Tweening;

public class ApplicationScene : WJApplication
{
    /// <summary>
    /// Initialize runs before StartGame, so services and the language setting are in place when the
    /// scene loads. Handlers are attached only after both calls, so events raised before that reach
    /// none of these methods.
    /// </summary>
    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        Initialize();

        StartGame();

        // The two checks are independent: stopTracking is called if the ANALYTICS choice is off or
        // if Gdpr.MTIsOpen returns false, and it is called twice when both hold.
        if (!Gdpr.GetChoose("ANALYTICS"))
        {
            AppsFlyerEventHelper.stopTracking();
        }

        if (!Gdpr.MTIsOpen())
        {
            AppsFlyerEventHelper.stopTracking();
        }

        WJUtils.OnShowGDPRDialog += OnShowGDPRDialog;

        WJUtils.onInterstitialStart += OnInterstitialStart;
       
        WJUtils.OnGetFreeRewardVideoStart += OnGetFreeRewardVideoStart;

        WJUtils.onInterstitialStop += OnInterstitialStop;
        WJUtils.OnGetFreeRewardVideoClose += OnGetFreeRewardVideoClose;

        WJUtils.onAdsClick += OnAdsClick;

        WJUtils.OnIapFail += OnIapFail;
    }

    public override void ApplicationWillEnterForeground()
    {
        base.ApplicationWillEnterForeground();
        Debug.LogError("---------------------------------");
    }

    void OnShowGDPRDialog()
    {
        // StartGame is passed to ShowOnAppLaunch as the follow-up and GDPR_MT as the reporter of
        // the result.
        Gdpr.ShowOnAppLaunch(StartGame, GDPR_MT);
    }

    #region game scene flow

    public static void StartGame()
    {
        PanelManager.LoadScene("GameScene");
    }

    #endregion

    public static void GDPR_MT(int type, string appFandFaceB)
    {
        MT.Track("gdpr", type);
        MT.LogCustomEvent(appFandFaceB);
    }


    //app进入后台
    private bool mIsPlayed = true;
    private int mEnterTimes = 0;
    /// <summary>
    /// This field starts at construction time, so a focus gain before any focus loss logs the
    /// seconds since this object was created.
    /// </summary>
    private DateTime mEnterBackgroundTime = DateTime.Now;

    /// <summary>
    /// A time is stored only on the first loss after a gain, because mIsPlayed stays false until
    /// focus returns. For example, losing focus at t=0 s and again at t=120 s keeps t=0, and
    /// regaining focus at t=300 s logs 300 seconds.
    /// </summary>
    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            Debug.Log("Background Time : " + (DateTime.Now - mEnterBackgroundTime).TotalSeconds + "seconds");
            mIsPlayed = true;
            return;
        }


        if (mIsPlayed)
        {
            mIsPlayed = false;
            mEnterTimes = 0;
            mEnterBackgroundTime = DateTime.Now;
        }

        // Clearing runs before adding on every focus loss, and the three texts are looked up by
        // template key each time.
        WJUtils.ClearAllLocalNotifications();
        WJUtils.AddCommonLocalNotifications(MessageTemplate.Tem("notify:nextday").Text, MessageTemplate.Tem("notify:thirdday").Text, MessageTemplate.Tem("notify:fourthday").Text);

        Debug.Log(string.Format("ApplicationScene--------进入后台 {0}", DateTime.Now));
    }

    #region ads event

    /// <summary>
    /// The action value selects the ad kind. Action 1 tracks without further checks, 2 and 4 branch
    /// on Common.slastShowChartBoostLocation, and 3 branches on the last reward lock key. Any other
    /// action, or a location or key that matches no branch, tracks nothing.
    /// </summary>
    void OnAdsClick(int action)
    {
        if (action == 1)
        {
            MT.TrackADS(4, 2, MT.ADS_FAILED.None);
            MT.LogCustomEvent("click banner");
        }
        else if (action == 2)
        {
            MT.LogCustomEvent("click inter");
            // Locations 0, 1, 2 and 3 map to second arguments 1, 3, 5 and 7. OnInterstitialStart
            // and OnInterstitialStop use the same mapping with first arguments 1 and 2 instead of
            // 4.
            if (Common.slastShowChartBoostLocation == 0)
            {
                MT.TrackADS(4, 1, MT.ADS_FAILED.None);
            }
            else if (Common.slastShowChartBoostLocation == 1)
            {
                MT.TrackADS(4, 3, MT.ADS_FAILED.None);
            }
            else if (Common.slastShowChartBoostLocation == 2)
            {
                MT.TrackADS(4, 5, MT.ADS_FAILED.None);
            }
            else if (Common.slastShowChartBoostLocation == 3)
            {
                MT.TrackADS(4, 7, MT.ADS_FAILED.None);
            }
        }
        else if (action == 3)
        {
            MT.LogCustomEvent("click rewarded");
            string getFreeLockKey = WJUtils.GetLastRewardVideoLockKey();
            if (getFreeLockKey == "getCrownTips")
            {
                MT.TrackADS(MT.ADS_ACTION.click, MT.ADS_LOC.Lev_WINCrownPlus, MT.ADS_FAILED.None);
            }
            else if (getFreeLockKey == "getTips")
            {
                MT.TrackADS(4, 4, MT.ADS_FAILED.None);
            }
            else if (getFreeLockKey == "getLife")
            {
                MT.TrackADS(4, 6, MT.ADS_FAILED.None);
            }
            else
            {
                // Other keys are split on '_': "getJigsawLife_12" gives sts[0] "getJigsawLife" and
                // sts[1] "12", which is passed on with second argument 8.
                string[] sts = getFreeLockKey.Split('_');

                if (sts[0] == "getJigsawLife")
                {
                    MT.TrackJigaswADS(4, 8, sts[1], MT.ADS_FAILED.None);
                }
            }
        }
        else if (action == 4)
        {
            // Here location 3 maps to 1, 4 maps to 3 and 5 maps to 2, while locations 0 to 2 track
            // nothing.
            if (Common.slastShowChartBoostLocation == 3)
            {
                MT.Track("showCross", 2, 1);
            }
            else if (Common.slastShowChartBoostLocation == 4)
            {
                MT.Track("showCross", 2, 3);
            }
            else if (Common.slastShowChartBoostLocation == 5)
            {
                MT.Track("showCross", 2, 2);
            }
        }
    }

    void OnInterstitialStart()
    {
        if (Common.slastShowChartBoostLocation == 0)
        {
            MT.TrackADS(1, 1, MT.ADS_FAILED.None);
        }
        else if (Common.slastShowChartBoostLocation == 1)
        {
            MT.TrackADS(1, 3, MT.ADS_FAILED.None);
        }
        else if (Common.slastShowChartBoostLocation == 2)
        {
            MT.TrackADS(1, 5, MT.ADS_FAILED.None);
        }
        else if (Common.slastShowChartBoostLocation == 3)
        {
            MT.TrackADS(1, 7, MT.ADS_FAILED.None);
        }
    }

    void OnInterstitialStop()
    {
        if (Common.slastShowChartBoostLocation == 0)
        {
            MT.TrackADS(2, 1, MT.ADS_FAILED.None);
        }
        else if (Common.slastShowChartBoostLocation == 1)
        {
            MT.TrackADS(2, 3, MT.ADS_FAILED.None);
        }
        else if (Common.slastShowChartBoostLocation == 2)
        {
            MT.TrackADS(2, 5, MT.ADS_FAILED.None);
        }
        else if (Common.slastShowChartBoostLocation == 3)
        {
            MT.TrackADS(2, 7, MT.ADS_FAILED.None);
        }
    }

    /// <summary>
    /// This uses the same key scheme as the action 3 click branch, with first argument 1.
    /// OnGetFreeRewardVideoClose repeats it with first argument 2.
    /// </summary>
    void OnGetFreeRewardVideoStart(string getFreeLockKey, int rewarded)
    {
        if (getFreeLockKey == "getCrownTips")
        {
            MT.TrackADS(1, 9, MT.ADS_FAILED.None);
        }
        else if (getFreeLockKey == "getTips")
        {
            MT.TrackADS(1, 4, MT.ADS_FAILED.None);
        }
        else if (getFreeLockKey == "getLife")
        {
            MT.TrackADS(1, 6, MT.ADS_FAILED.None);
        }
        else
        {
            string[] sts = getFreeLockKey.Split('_');
            if (sts[0] == "getJigsawLife")
            {
                MT.TrackJigaswADS(1, 8, sts[1], MT.ADS_FAILED.None);
            }
        }
    }

    void OnGetFreeRewardVideoClose(string getFreeLockKey, int rewarded)
    {
        if (getFreeLockKey == "getCrownTips")
        {
            MT.TrackADS(2, 9, MT.ADS_FAILED.None);
        }
        else if (getFreeLockKey == "getTips")
        {
            MT.TrackADS(2, 4, MT.ADS_FAILED.None);
        }
        else if (getFreeLockKey == "getLife")
        {
            MT.TrackADS(2, 6, MT.ADS_FAILED.None);
        }
        else
        {
            string[] sts = getFreeLockKey.Split('_');

            if (sts[0] == "getJigsawLife")
            {
                MT.TrackJigaswADS(2, 8, sts[1], MT.ADS_FAILED.None);
            }
        }
    }

    #endregion

    #region iap event
    void OnIapFail(string result)
    {
        // The failure text is tracked with the value of GameArchives.IAPNoAdsFrom at the moment of
        // failure.
        MT.Track("iap", 3, result, GameArchives.IAPNoAdsFrom);
    }
    #endregion

    /// <summary>
    /// The language is forced to Chinese for audit or domestic-channel builds before
    /// GameArchives.Init runs. The null check skips CrossPromoView.Init when an instance already
    /// exists.
    /// </summary>
    void Initialize()
    {
        WJUtils.Start("com.example.drawgame", "FACEBOOK_CLIENT_TOKEN");
        WJUtils.UpdateMoreGameData("MORE_APPS_ID");

        if (GameArchives.IsAuditPackage() || GameArchives.IsDomesticAdChannel())
        {
            SettingReader.ScriptableObject.Language = SystemLanguage.Chinese;
        }
        Input.multiTouchEnabled = false;

        GameArchives.Init();
        MT.Init("MT_GAME_ID", "MT_KEY");
        MT.TriggerAppStartEvent();

        if (CrossPromoView._instance == null)
        {
            CrossPromoView.Init();
        }

        DOTween.Init();

        WJUtils.SetTorvilorNativeAndroidVersion(2);
    }

}
