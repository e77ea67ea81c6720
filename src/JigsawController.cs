/*
 * Runs one jigsaw session. It reads the comma-separated step list of mJigaswTemplate, builds one
 * progress dot per step and opens a MapJigsaw panel for each step in turn. Each panel reports back
 * through JigsawModelueEnd. A win animates the solved piece into place, then PlayAds decides
 * whether an interstitial plays before StartJigsawMap moves on. A loss goes to JigsawOver, which
 * may offer one continue before the result screen. mMapIndex is shared by all these methods and
 * points at the current step, and AdsCallback holds the pending continuation while an ad may be
 * showing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class JigsawController : EffectWidget {
    public JigaswTemplate mJigaswTemplate;

    /// <summary>
    /// Count of won steps. It goes up once per winning step, is saved with the jigsaw and is passed
    /// to the continue and result panels.
    /// </summary>
    private int mAllGarde;
    /// <summary>
    /// Index of the current step in both lists. It starts at -1 because StartJigsawMap increments
    /// it before the first panel opens, so the first step is 0.
    /// </summary>
    private int mMapIndex = -1;
    /// <summary>
    /// Allows the continue offer only on the first lost step. It is cleared once the continue panel
    /// is created.
    /// </summary>
    private bool isFirstOver = true;
    /// <summary>
    /// Set when the player accepts the continue offer, and reported as 1 or 0 in the jigsawEnd
    /// events.
    /// </summary>
    private bool IsContinue;
    /// <summary>
    /// Set when the component is created, and used for the elapsed seconds in the jigsawEnd events.
    /// </summary>
    private DateTime mStartTime = DateTime.Now;

    /// <summary>
    /// Step templates and their progress dots are added in the same loop, so index i of each list
    /// refers to the same step.
    /// </summary>
    private List<JigaswModelueTemplate> mLis_JigaswModelueTemplate = new List<JigaswModelueTemplate>();
    private List<Image> mLis_Level = new List<Image>();

    private JigaswIcon mJigsawParent;
    private Image mImg_level;
    private Image mSp_question;
    private RectTransform mPlan;

    /// <summary>
    /// Continuation held by PlayAds. It is also the handler hooked to onInterstitialStop, so the
    /// same reference is needed to unhook it later.
    /// </summary>
    private Action AdsCallback;

    protected override void SuperOnStart() {
        base.SuperOnStart();
        InitUI();
        InitLevel();
    }

    private void InitUI()
    {
        mJigsawParent = WJUtils.FindComponent<JigaswIcon>(gameObject, "JigsawParent");
        mPlan = WJUtils.FindComponent<RectTransform>(gameObject, "plan");
        mImg_level = WJUtils.FindComponent<Image>(gameObject, "level");
        mSp_question = WJUtils.FindComponent<Image>(gameObject, "sp_question");
    }

    private void InitLevel()
    {
        // Without a template no dots are built and no step starts.
        if (mJigaswTemplate == null) return;

        MT.Track("jigsawStart", mJigaswTemplate.key);

        mJigsawParent.SetJigaswTemplate = mJigaswTemplate;

        // Each comma-separated key names one step, so "a,b,c" gives three dots and three
        // templates.
        string[] map = mJigaswTemplate.ModuleMapKey.Split(',');
        for (int i = 0; i < map.Length; i++)
        {
            Image level = Instantiate(mImg_level, mPlan.transform);
            level.gameObject.SetActive(true);

            JigaswModelueTemplate jigsawTem = JigaswModelueTemplate.Tem(map[i]);
            // A missing template is only logged. Its null slot is still added, so the lists stay
            // aligned with the dots.
            if (jigsawTem == null)
            {
                Debug.LogError("配置表错误");
            }

            mLis_Level.Add(level);
            mLis_JigaswModelueTemplate.Add(jigsawTem);
        }

        StartJigsawMap();
    }

    private void StartJigsawMap()
    {
        // Drops a stop handler and a fallback left over from the last ad, so an earlier callback
        // cannot fire again and start one more piece.
        WJUtils.onInterstitialStop -= AdsCallback;
        CancelInvoke("NoChartBoost");

        // With 3 steps Count - 1 is 2. After step 2 ends, mMapIndex is 2 and the result screen
        // opens; the first call has -1 and opens step 0. An empty step list goes straight to the
        // results, since -1 >= -1.
        if (mMapIndex >= mLis_JigaswModelueTemplate.Count - 1)
        {
            PopupResult();
        }
        else 
        {
            mMapIndex++;
            ContinueLastMap();

            //更新关卡进度点的ui动画状态
            for (int i = 0; i < mLis_Level.Count; i++)
            {
                // i - 1 < mMapIndex means i <= mMapIndex, so the current dot and all earlier ones
                // are on. With mMapIndex 1 of 3, dots 0 and 1 are on and dot 2 is off.
                if (i - 1 < mMapIndex)
                {
                    mLis_Level[i].sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "dot_on");
                }
                else
                {
                    mLis_Level[i].sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "dot_off");
                }

                // Only the current step's dot plays alphadown; all others return to alphaidel.
                if (i == mMapIndex)
                {
                    mLis_Level[i].GetComponent<Animator>().Play("alphadown");
                }
                else
                {
                    mLis_Level[i].GetComponent<Animator>().Play("alphaidel");
                }
            }
        }
    }

    /// <summary>
    /// Opens the panel for the step at mMapIndex without changing the index, so a continue replays
    /// the same step. isTips is true only on that replay and goes to the panel and the stepStart
    /// event.
    /// </summary>
    private void ContinueLastMap(bool isTips = false)
    {
        //创建关卡界面
        PanelManager.Create<MapJigsaw>("MapJigsaw", GameObject.Find("Canvas"), panel =>
        {
            panel.IsShowTipsLine = isTips;
            panel.mJigsawOutGame = OnJigsawOutGame;
            panel.mJigsawEndCallback = JigsawModelueEnd;
            panel.mJigaswModelueTemplate = mLis_JigaswModelueTemplate[mMapIndex];

            MT.Track("stepStart", mJigaswTemplate.key + ";" + (mLis_JigaswModelueTemplate[mMapIndex]).MapIndex, isTips ? 1 : 0);
        });
    }

    private void JigsawModelueEnd(int gard, RectTransform jigsawIcon, bool isTips)
    {
        // The result code is 1 for a won step and 0 for a lost one.
        MT.Track("stepEnd", mJigaswTemplate.key + ";" + (mLis_JigaswModelueTemplate[mMapIndex]).MapIndex, gard > 0 ? 1 : 0);

        bool needAds = false;

        // GameOverManage is a comma-separated list of flags, and the step asks for an ad if any
        // entry is exactly "0".
        string[] endManage = mLis_JigaswModelueTemplate[mMapIndex].GameOverManage.Split(',');
        foreach (var step in endManage)
        {
            switch (step)
            {
                case "0":
                    needAds = true;
                    break;
            }
        }

        if (gard > 0)
        {
            mAllGarde++;
            // PlayAds is passed as the continuation, so after the piece animation it runs with
            // needAds and then with StartJigsawMap.
            JigsawWin(jigsawIcon, PlayAds, needAds);
            
        }
        else
        {
            JigsawOver();
        }
    }

    /// <summary>
    /// 切换广告
    /// needAds：是否需要播放广告
    /// </summary>
    private void PlayAds(bool needAds, Action callback)
    {
        // Stored before any branch, so NoChartBoost, StartJigsawMap and PopupResult can run or
        // unhook the same delegate.
        AdsCallback = callback;

        // With ads removed or in an audit build, the continuation runs at once and AdsCallback is
        // cleared, so the checks below then find it null.
        if (Common.IsAdsRemoved() || GameArchives.IsAuditPackage())
        {
            if (AdsCallback != null)
            {
                AdsCallback();
                AdsCallback = null;
            }
        }

        Debug.LogError("----准备=" + WJUtils.IsInterstitialReady() + "-----时间=" + ((DateTime.Now - GameArchives.s_last_show_ads_time).TotalSeconds > 45) + "----是否播放=" + needAds);

        // An interstitial is shown only if one is ready, more than 45 seconds have passed since
        // the last one and the step asked for it. An ad requested 30 seconds after the previous
        // one is skipped.
        if (WJUtils.IsInterstitialReady() &&
            (DateTime.Now - GameArchives.s_last_show_ads_time).TotalSeconds > 45 &&
            needAds)
        {
            GameArchives.s_last_show_ads_time = DateTime.Now;
            Common.ShowChartBoost(true, true, 3);
            // If the ad has not started within 5 seconds, NoChartBoost runs the continuation
            // instead. The continuation is also hooked to onInterstitialStop.
            Invoke("NoChartBoost", 5);
            WJUtils.onInterstitialStart += OnChartBoostStart;
            WJUtils.onInterstitialStop += AdsCallback;
        }
        else
        {
            // Every skipped case, whatever its cause, is tracked as cooldown and continues
            // straight on.
            MT.TrackADS(3, 7, MT.ADS_FAILED.Cooldown);
            if (AdsCallback != null)
            {
                AdsCallback();
                AdsCallback = null;
            }
        }
    }

    /// <summary>
    /// Runs when the ad starts. It cancels the 5-second fallback and unhooks itself, so it fires
    /// once per ad.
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
    /// Runs 5 seconds after an ad was requested if it never started. It unhooks both handlers, so a
    /// late start or stop cannot run the continuation a second time, then runs it.
    /// </summary>
    private void NoChartBoost()
    {
        WJUtils.onInterstitialStart -= OnChartBoostStart;
        WJUtils.onInterstitialStop -= AdsCallback;
        MT.TrackADS(3, 7, MT.ADS_FAILED.NotReady);
        if (AdsCallback != null)
        {
            AdsCallback();
        }
    }
    /// <summary>
    /// Moves the won piece from the step panel into the finished picture, then hands over to
    /// callback.
    /// </summary>
    private void JigsawWin(RectTransform jigsawIcon, ED_2Param<bool, Action> callback, bool needAds)
    {
        if (mAllGarde != 0)
        {
            DOTween.To(() =>
            {
                return mSp_question.canvasRenderer.GetAlpha();
            }, (a) =>
            {
                mSp_question.canvasRenderer.SetAlpha(a);
            }, 0, 0.2f);
        }

        // MapRect holds x, y and size, so "120,-40,200" moves the piece to local (120, -40) and
        // tweens it to 200 by 200. Invariant culture keeps the dot as the decimal separator under
        // any device locale.
        string[] rect = mLis_JigaswModelueTemplate[mMapIndex].MapRect.Split(',');

        // Reparenting keeps the piece's world position, so the tweens start where the player left
        // it and end in the parent's local space.
        jigsawIcon.transform.parent = mJigsawParent.transform;

        DOTween.To(() =>
        {
            return jigsawIcon.sizeDelta.x;
        }, (a) =>
        {
            jigsawIcon.sizeDelta = new Vector2(a, a);
        }, float.Parse(rect[2], CultureInfo.InvariantCulture), 0.5f);

        jigsawIcon.DOScale(Vector3.one, 0.5f);

        jigsawIcon.DOLocalMove(new Vector2(float.Parse(rect[0], CultureInfo.InvariantCulture), float.Parse(rect[1], CultureInfo.InvariantCulture)), 0.5f).OnComplete(() =>
        {
            // Once in place, the piece moves under the layer named by the step's Tier, and only
            // after that does the next step start.
            jigsawIcon.transform.parent = mJigsawParent.GetTierParent(mLis_JigaswModelueTemplate[mMapIndex].Tier);

            //播放开始下一关
            if (callback != null)
            {
                callback(needAds, StartJigsawMap);
            }
        });
    }

    private void JigsawOver()
    {
        // The continue offer needs a first loss, a ready rewarded video and a non-audit build.
        // Otherwise an ad is requested and the result screen follows.
        if (isFirstOver && WJUtils.IsGetFreeRewardVideoReady(false, string.Empty) && !GameArchives.IsAuditPackage())
        {
            PopupContinuePanel();
        }
        else
        {
            PlayAds(true, PopupResult);
        }
    }

    /// <summary>
    /// 弹出继续游戏界面
    /// </summary>
    private void PopupContinuePanel()
    {
        PanelManager.OtherPanel.FadeOut(0.3f, Ease.InOutSine);

        PanelManager.Create<JigsawContinue>("JigsawContinue", GameObject.Find("Canvas"), panel =>
        {
            // Cleared when the panel is created, so a second loss skips the offer.
            isFirstOver = false;
            panel.mAllGarde = mAllGarde;
            panel.Event_Continue = OnJigsawContinue;
            panel.mJigaswTemplate = mJigaswTemplate;
            panel.mJigaswModelueTemplate = mLis_JigaswModelueTemplate[mMapIndex];
        });
    }

    /// <summary>
    /// 弹出结果界面
    /// </summary>
    private void PopupResult()
    {
        // Called on some paths without PlayAds first, so any stop handler still hooked, and its
        // fallback, are removed here.
        WJUtils.onInterstitialStop -= AdsCallback;
        CancelInvoke("NoChartBoost");

        // The score is saved before the step panel is destroyed and the result panel is shown.
        GameArchives.SaveJigsawGarde(mJigaswTemplate, mAllGarde);

        //关闭关卡窗口
        PanelManager.OtherPanel.MoveOutAndDestroy(0.3f, Ease.InOutSine);

        //创建结果界面
        PanelManager.Create<JigsawResult>("JigsawResult", GameObject.Find("Canvas"), panel =>
        {
            panel.mAllGarde = mAllGarde;
            panel.mJigaswTemplate = mJigaswTemplate;

            // The first value is 1 only when mAllGarde equals ModuleMapCount, meaning every step
            // was won.
            MT.Track("jigsawEnd", mJigaswTemplate.key, mJigaswTemplate.ModuleMapCount == mAllGarde ? 1 : 0, IsContinue ? 1 : 0, (DateTime.Now - mStartTime).TotalSeconds);
        });
    }

    private void OnJigsawContinue(bool isContinue)
    {
        // Accepting replays the same step with tips. Declining calls JigsawOver again, which now
        // skips the offer because isFirstOver is false.
        if (isContinue)
        {
            IsContinue = true;
            //打开拼图游戏界面
            PanelManager.OtherPanel.FadeIn(0.3f, Ease.InOutSine);

            ContinueLastMap(true);
        }
        else
        {
            JigsawOver();
        }
    }

    /// <summary>
    /// 关卡界面里返回（退出拼图游戏）
    /// </summary>
    private void OnJigsawOutGame()
    {
        // Leaving mid-game saves the steps won so far, as a normal finish does.
        GameArchives.SaveJigsawGarde(mJigaswTemplate, mAllGarde);

        PanelManager.OtherPanel.MoveOutAndDestroy(0.3f, Ease.InOutSine);
        PanelManager.OtherPanel = null;

        // Code 2 marks a step left unfinished. jigsawEnd then gets 2 when no step was won and 0
        // otherwise.
        MT.Track("stepEnd", mJigaswTemplate.key + ";" + (mLis_JigaswModelueTemplate[mMapIndex]).MapIndex, 2);
        MT.Track("jigsawEnd", mJigaswTemplate.key, mAllGarde == 0 ? 2 : 0, IsContinue ? 1 : 0, (DateTime.Now - mStartTime).TotalSeconds);

        //创建拼图列表界面
        PanelManager.Create<JigaswListPanel>("JigaswListPanel", GameObject.Find("Canvas"), panel =>
        {
            // FromType is 2 on this path; the back button and the mask on the JigsawOver screen
            // use 1 and 3.
            panel.FromType = 2;
        });
    }

    // Update is called once per frame
    void Update () {
        // Pressing z opens the result screen directly, with the same unhooking, save and tracking
        // as a normal finish.
        if (Input.GetKeyDown("z"))
        {
            PopupResult();
        }
    }
}
