/*
 * Shows the end-of-run result for endless play: score and high-score labels, a one-time analytics
 * event for the highest score milestone passed, and then either an interstitial ad or the
 * celebration effect straight away. The ad flow uses shared events: SuperOnStart subscribes
 * OnChartBoostStart and PlayEffect and starts a five-second NoChartBoost fallback, and those
 * handlers remove the subscriptions and cancel the fallback as they run. PlayEffect is where a new
 * high score is stored, so the labels and checks before it compare against the previous record.
 * Store, sharing, settings and sound toggles are wired only outside the audit package.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
public class GameResultE : EffectWidget
{
    public MapTemplate mMapTemplate;
    public int mUltimatelyScore;
    public int mUltimatelyPassLevel;

    private Button mRestoreBtn;

    private Image mSoundBtn;
    private Image mMusicBtn;
    private GameObject mSettingGroup;
    private GameObject AllSettingBtn;
    /// <summary>
    /// Starts false to match the hidden settings objects; OnClickSetting flips it and applies it to
    /// both of them.
    /// </summary>
    private bool mIsSettingOpened;

    protected override void SuperOnStart()
    {
        Common.SetString(gameObject, "score", "@1034", mUltimatelyScore);
        Common.SetString(gameObject, "highscore", "@1033", GameArchives.EndlessHigScore);
        // A score above the stored record swaps the high-score label for a different string; the
        // record itself is not updated until PlayEffect runs.
        if (mUltimatelyScore > GameArchives.EndlessHigScore)
        {
            Common.SetString(gameObject, "highscore", "@1043");
        }
        else
        {
            Common.SetString(gameObject, "highscore", "@1033", GameArchives.EndlessHigScore);
        }
        // Thresholds run from highest to lowest and each test is strict, so only the highest
        // bracket passed is considered: 750 lands in the 500 branch, exactly 500 lands in the 300
        // branch, and 10 or less logs nothing. Each milestone key is set to 1 before its event is
        // logged, so that event is sent at most once while the preference is kept.
        if (mUltimatelyScore > 2000)
        {
            if (PlayerPrefs.GetInt("2000 score reached", 0) == 0)
            {
                PlayerPrefs.SetInt("2000 score reached", 1);
                MT.LogCustomEvent("2000 score reached");
            }
        }
        else if (mUltimatelyScore > 1000)
        {
            if (PlayerPrefs.GetInt("1000 score reached", 0) == 0)
            {
                PlayerPrefs.SetInt("1000 score reached", 1);
                MT.LogCustomEvent("1000 score reached");
            }
        }
        else if (mUltimatelyScore > 500)
        {
            if (PlayerPrefs.GetInt("500 score reached", 0) == 0)
            {
                PlayerPrefs.SetInt("500 score reached", 1);
                MT.LogCustomEvent("500 score reached");
            }
        }
        else if (mUltimatelyScore > 300)
        {
            if (PlayerPrefs.GetInt("300 score reached", 0) == 0)
            {
                PlayerPrefs.SetInt("300 score reached", 1);
                MT.LogCustomEvent("300 score reached");
            }
        }
        else if (mUltimatelyScore > 200)
        {
            if (PlayerPrefs.GetInt("200 score reached", 0) == 0)
            {
                PlayerPrefs.SetInt("200 score reached", 1);
                MT.LogCustomEvent("200 score reached");
            }
        }
        else if (mUltimatelyScore > 100)
        {
            if (PlayerPrefs.GetInt("100 score reached", 0) == 0)
            {
                PlayerPrefs.SetInt("100 score reached", 1);
                MT.LogCustomEvent("100 score reached");
            }
        }
        else if (mUltimatelyScore > 50)
        {
            if (PlayerPrefs.GetInt("50 score reached", 0) == 0)
            {
                PlayerPrefs.SetInt("50 score reached", 1);
                MT.LogCustomEvent("50 score reached");
            }
        }
        else if (mUltimatelyScore > 30)
        {
            if (PlayerPrefs.GetInt("30 score reached", 0) == 0)
            {
                PlayerPrefs.SetInt("30 score reached", 1);
                MT.LogCustomEvent("30 score reached");
            }
        }
        else if (mUltimatelyScore > 10)
        {
            if (PlayerPrefs.GetInt("10 score reached", 0) == 0)
            {
                PlayerPrefs.SetInt("10 score reached", 1);
                MT.LogCustomEvent("10 score reached");
            }
        }
        // With ads removed or in the audit package, no interstitial is attempted and the result
        // effect plays at once.
        if (Common.IsAdsRemoved() || GameArchives.IsAuditPackage())
        {
            PlayEffect();
        }
        else
        {
            if (WJUtils.IsInterstitialReady())
            {
                // Interstitials are limited to one per 45 seconds using a shared timestamp; if the
                // last one showed 30 seconds ago, the cooldown branch tracks the failure and skips
                // the ad.
                double secs = (DateTime.Now - GameArchives.s_last_show_ads_time).TotalSeconds;
                if (secs > 45)
                {
                    // The timestamp is set before showing, so a show that never starts still
                    // begins a new cooldown.
                    GameArchives.s_last_show_ads_time = DateTime.Now;
                    Common.ShowChartBoost(true);
                    // If OnChartBoostStart has not cancelled this within five seconds,
                    // NoChartBoost plays the effect itself; otherwise PlayEffect waits for the
                    // interstitial to stop.
                    Invoke("NoChartBoost", 5f);
                    WJUtils.onInterstitialStart += OnChartBoostStart;
                    WJUtils.onInterstitialStop += PlayEffect;
                }
                else
                {
                    MT.TrackADS(3, 5, MT.ADS_FAILED.Cooldown);
                    PlayEffect();
                }
            }
            else
            {
                MT.TrackADS(3, 5, MT.ADS_FAILED.NotReady);
                PlayEffect();
            }
        }
        WJUtils.FindComponent<RawImage>(gameObject, "MapIcon").texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconZero);
        WJUtils.FindComponent<Button>(gameObject, "btn_back").onClick.AddListener(OnClickBack);
        // Tapping the mask starts a new endless game and opens MapEndless with the template for
        // EndlessScorePanel.UltimatelyPassLevel, read at tap time.
        WJUtils.FindComponent<UGUIEvent>(gameObject, "mask").onPointerClick += delegate (UnityEngine.EventSystems.PointerEventData sender)
        {
            EndlessScorePanel.StartEndlessGame(false);
            PanelManager.Create<MapEndless>("MapEndless", GameObject.Find("Canvas"), delegate (MapEndless render)
            {
                render.mMapTemplate = GameArchives.GetMapEndlessTemp(EndlessScorePanel.UltimatelyPassLevel);
            }, PanelManager.CloseType.MoveIn);
        };
        // The audit package hides the whole Buttons group, so none of the handlers below are wired
        // and the settings fields stay null.
        if (GameArchives.IsAuditPackage())
        {
            WJUtils.FindGameObjectByNameInAllChildren(gameObject, "Buttons").gameObject.SetActive(false);
        }
        else
        {
            DestroyImmediate(WJUtils.FindComponent<Button>(gameObject, "GameCenter").gameObject);
            WJUtils.FindComponent<Button>(gameObject, "Setting").onClick.AddListener(OnClickSetting);
            WJUtils.FindComponent<Button>(gameObject, "Share").onClick.AddListener(OnClickShare);
            WJUtils.FindComponent<Button>(gameObject, "Appraise").onClick.AddListener(OnClickAppraise);
            AllSettingBtn = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "AllSettingBtn");
            mSettingGroup = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "SettingMask");
            // Settings start closed; a pointer-down on SettingMask calls OnClickSetting, which
            // closes them again.
            mSettingGroup.SetActive(false);
            AllSettingBtn.SetActive(false);
            mSettingGroup.GetComponent<UGUIEvent>().onPointerDown += delegate
            {
                OnClickSetting();
            };
            mSoundBtn = WJUtils.FindComponent<Image>(gameObject, "sound");
            mSoundBtn.GetComponent<Button>().onClick.AddListener(OnClickSound);
            // Both icons use the same flag-to-sprite mapping as OnClickSound and OnClickMusic, so
            // the first sprite matches what a toggle would set.
            mSoundBtn.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.IsHaveSoundEffect ? "Setting_Mute" : "Setting_Unmute");
            mMusicBtn = WJUtils.FindComponent<Image>(gameObject, "music");
            mMusicBtn.GetComponent<Button>().onClick.AddListener(OnClickMusic);
            mMusicBtn.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, WJSound2D.MuteBackground ? "Icon_musicoff" : "Icon_musicon");
            if (Gdpr.IsEu())
            {
                WJUtils.FindComponent<Button>(gameObject, "gdpr").onClick.AddListener(OnClickGDPR);
            }
            else
            {
                WJUtils.FindComponent<Button>(gameObject, "gdpr").gameObject.SetActive(false);
            }
            InitStore();
        }
    }

    /// <summary>
    /// Shows Appraise only once ads are removed and NoAds only while they are not. Listeners are
    /// cleared before adding because this runs again after a purchase or restore; the clear also
    /// drops the Appraise listener added in SuperOnStart, leaving one handler per button.
    /// </summary>
    private void InitStore()
    {
        WJUtils.FindComponent<Button>(gameObject, "Appraise").gameObject.SetActive(Common.IsAdsRemoved());
        WJUtils.FindComponent<Button>(gameObject, "NoAds").gameObject.SetActive(!Common.IsAdsRemoved());
        WJUtils.FindComponent<Button>(gameObject, "Appraise").onClick.RemoveAllListeners();
        WJUtils.FindComponent<Button>(gameObject, "Appraise").onClick.AddListener(OnClickAppraise);
        WJUtils.FindComponent<Button>(gameObject, "NoAds").onClick.RemoveAllListeners();
        WJUtils.FindComponent<Button>(gameObject, "NoAds").onClick.AddListener(OnClickNoAds);
        mRestoreBtn = WJUtils.FindComponent<Button>(gameObject, "restore");
        mRestoreBtn.gameObject.SetActive(false);
    }

    private void OnClickShare()
    {
        RectTransform canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
        RectTransform buttons = WJUtils.FindComponent<RectTransform>(gameObject, "Buttons");
        // The Buttons group is hidden during the snapshot so it stays out of the shared image, and
        // shown again after the share call returns.
        buttons.gameObject.SetActive(false);
        string snapshotPath = Application.persistentDataPath + "/_lastSnapShoot.png";
        if (File.Exists(snapshotPath))
        {
            File.Delete(snapshotPath);
        }
        // Capture size is the canvas sizeDelta truncated to whole pixels, e.g. 1080.6 by 1920.4
        // gives 1080 by 1920.
        Texture2D screenImage = Common.Snapshoot(Camera.main, (int)canvas.sizeDelta.x, (int)canvas.sizeDelta.y);
        File.WriteAllBytes(snapshotPath, screenImage.EncodeToPNG());
        // The texture is destroyed once encoded so each share does not leave one behind.
        Destroy(screenImage);
        NCUtils.ShareMore(StringsTemplate.Tem("@1018").text, "http://share.example/app", snapshotPath);
        buttons.gameObject.SetActive(true);
    }
    private void OnClickGameCenter()
    {
        Social.ShowLeaderboardUI();
    }
    private void OnClickAppraise()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
    }
    private void OnClickBack()
    {
        PanelManager.Create<MapClassPanel>("MapClassPanel", GameObject.Find("Canvas"), delegate (MapClassPanel panel)
        {
            panel.FromType = 3;
        }, PanelManager.CloseType.MoveIn);
    }
    private void OnClickSetting()
    {
        mIsSettingOpened = !mIsSettingOpened;
        mSettingGroup.SetActive(mIsSettingOpened);
        AllSettingBtn.SetActive(mIsSettingOpened);
    }


    private void OnClickSound()
    {
        Common.IsHaveSoundEffect = !Common.IsHaveSoundEffect;
        mSoundBtn.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.IsHaveSoundEffect ? "Setting_Mute" : "Setting_Unmute");
    }

    private void OnClickMusic()
    {
        WJSound2D.MuteBackground = !WJSound2D.MuteBackground;
        mMusicBtn.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, WJSound2D.MuteBackground ? "Icon_musicoff" : "Icon_musicon");
    }

    private void OnClickGDPR()
    {
        TopGdprTips.isshow = false;
        Gdpr.ChangeToThis(1, ApplicationScene.StartGame, ApplicationScene.GDPR_MT);
    }

    private void OnClickNoAds()
    {
        // Source 2 is stored before tracking so the start, purchase and pay events all carry it.
        GameArchives.IAPNoAdsFrom = 2;
        MT.Track("iap", 1, string.Empty, GameArchives.IAPNoAdsFrom);
        WJUtils.InAppPurchase(9002, StoreTemplate.Tem("NoAds").IapId, delegate(int callbackTag, string callbackValue)
        {
            MT.Track("iap", 2, string.Empty, GameArchives.IAPNoAdsFrom);
            // Price is sent as numeric price, a dot, then currency code, e.g. 0.99 and USD give
            // "0.99.USD".
            MT.Track("pay", GameArchives.IAPNoAdsFrom,"NoAds", Common.GetProductNumericPriceByIapId(callbackValue) + "." +Common.GetProductCurrencyCodeByIapId(callbackValue));
            WJUtils.SetAdsRemoved(true);
            WJUtils.HideAds();
            // InitStore swaps NoAds for Appraise now that ads are marked removed.
            InitStore();
        });
    }

    private void OnClickRestore()
    {
        WJUtils.InAppRestore(9001, delegate (int callbackTag, string callbackValue)
        {
            // Only tag 9001 with value "R" counts as a restore; anything else leaves the store
            // buttons unchanged.
            if (callbackTag == 9001 && callbackValue == "R")
            {
                WJUtils.SetAdsRemoved(true);
                WJUtils.HideAds();
                InitStore();
            }
        });
    }

    /// <summary>
    /// Runs when the interstitial actually starts: cancels the fallback so NoChartBoost cannot also
    /// play the effect, and unsubscribes itself, leaving PlayEffect waiting for the stop event.
    /// </summary>
    private void OnChartBoostStart()
    {
        if (IsInvoking("NoChartBoost"))
        {
            CancelInvoke("NoChartBoost");
        }
        WJUtils.onInterstitialStart -= OnChartBoostStart;
    }
    /// <summary>
    /// Fallback when no start arrives within five seconds: both subscriptions are removed so a late
    /// ad event cannot trigger PlayEffect again, the ad is tracked as not ready, and the effect
    /// plays.
    /// </summary>
    private void NoChartBoost()
    {
        WJUtils.onInterstitialStart -= OnChartBoostStart;
        WJUtils.onInterstitialStop -= PlayEffect;
        MT.TrackADS(3, 5, MT.ADS_FAILED.NotReady);
        PlayEffect();
    }
    /// <summary>
    /// Reached from every ad path; it first drops its own subscription and any pending fallback so
    /// one ad cannot run it twice. Sounds, fireworks and the record write happen only when the
    /// score beats the stored record.
    /// </summary>
    private void PlayEffect()
    {
        WJUtils.onInterstitialStop -= PlayEffect;
        CancelInvoke("NoChartBoost");
        if (mUltimatelyScore > GameArchives.EndlessHigScore)
        {
            Common.PlaySoundEffect("SFX:applause");
            Common.PlaySoundEffect("SFX:firework");
            GameArchives.EndlessHigScore = EndlessScorePanel.EndlessScore;
            ParticleSystem FireWork = WJUtils.FindComponent<ParticleSystem>(gameObject, "StageFirework");
            FireWork.Play();
        }
    }
}
