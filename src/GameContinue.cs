/*
 * Offers to continue an endless run by watching a rewarded video, with a 10-second countdown.
 * Timeout, a tap on the mask or an unrewarded video all lead to ToGameResultE, which closes this
 * panel and opens the result panel. A rewarded video restarts the score panel in resurgence mode
 * and calls Event_Continue. mMapTemplate must be set before SuperOnStart, since InitUI reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using System;

public class GameContinue : EffectWidget
{
    public ED_Void Event_Continue;

    public MapTemplate mMapTemplate;

    #region 界面填充
    bool isCloseThis;

    Image mProgress;

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        InitUI();
    }

    private void InitUI()
    {
        Common.SetString(gameObject, "highscore", "@1033", GameArchives.EndlessHigScore);
        Common.SetString(gameObject, "score", "@1034", EndlessScorePanel.EndlessScore);

        WJUtils.FindComponent<Button>(gameObject, "Btn_Continue").onClick.AddListener(OnClickContinue);

        WJUtils.FindComponent<RawImage>(gameObject, "MapIcon").texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconZero);

        WJUtils.FindComponent<Image>(gameObject, "bg_continue").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1047"));

        mProgress = WJUtils.FindComponent<Image>(gameObject, "Progress");
        // Tracking action codes used: 5 on show, 6 on continue, 7 on timeout, 8 on mask tap.
        ContinueMT(5);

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
            ContinueMT(7);
            ToGameResultE();
        });

        WJUtils.FindComponent<UGUIEvent>(gameObject, "mask").onPointerClick += (ed) =>
        {
            ContinueMT(8);
            ToGameResultE();
        };
    }

    void ToGameResultE()
    {
        // Timeout, mask tap and an unrewarded video can each arrive, so only the first one closes
        // the panel.
        if (isCloseThis)
        {
            return;
        }

        isCloseThis = true;
        PanelManager.ClosePanel(this, PanelManager.CloseType.MoveOutAndDestroy, 0.3f);

        PanelManager.Create<GameResultE>("GameResultE", GameObject.Find("Canvas"), (render) =>
        {
            // Score and level are read before OverEndlessGame ends the run and destroys the score
            // panel.
            render.mUltimatelyScore = EndlessScorePanel.EndlessScore;
            render.mUltimatelyPassLevel = EndlessScorePanel.UltimatelyPassLevel;
            EndlessScorePanel.OverEndlessGame(true);
            render.mMapTemplate = mMapTemplate;
        }, PanelManager.CloseType.MoveIn, 0.3f);
    }

    void OnClickContinue()
    {
        // Stops the countdown so it cannot send the player to results while the video plays.
        DOTween.Kill(mProgress);
       
        WJUtils.OnGetFreeRewardVideoClose += OnGetFreeRewardVideoClose;
       
        WJUtils.PlayGetFreeRewardVideo("getLife");      
        ContinueMT(6);
    }
   
    void OnGetFreeRewardVideoClose(string getFreeLockKey, int rewarded)
    {
        // Unsubscribes first, so this handler runs once per video.
        WJUtils.OnGetFreeRewardVideoClose -= OnGetFreeRewardVideoClose;
        if (WJUtils.IsGetFreeUnlocked(getFreeLockKey))
        {
            DOTween.KillAll();
            if (Event_Continue != null)
            {
                EndlessScorePanel.StartEndlessGame(true);
                // Event_Continue is cleared after use, so a later unlock does not continue twice.
                Event_Continue(); Event_Continue = null;
            }
        }
        else
        {
            ToGameResultE();
            MT.TrackADS(3, 6, MT.ADS_FAILED.UserCancel);
        }
    }
    void ContinueMT(int action)
    {
        MT.TrackADS(action, 6, MT.ADS_FAILED.None);
    }
    #endregion
}
