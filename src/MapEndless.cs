/*
 * Handles the end of one endless map. A positive grade adds its score, moves up one level and goes
 * on to the next map, possibly through AddEndlessDoubleScore. A failure can open GameContinue once
 * per run when a reward video is ready and this is not the audit package; continuing replays the
 * same map. Any other failure ends the run and shows GameResultE. Back ends the run and returns to
 * MapClassPanel.
 */
using UnityEngine;

/// <summary>
/// 无尽关卡：评级后计分并进入下一张地图；失败时可复活一次，否则结算
/// </summary>
public class MapEndless : MapBuilder
{
    protected override void GameResult()
    {
        // The handler unsubscribes itself and cancels the pending "NoChartBoost" invoke, so the
        // result is handled once whichever path called it.
        WJUtils.onInterstitialStop -= GameResult;
        CancelInvoke("NoChartBoost");
        if (EndGarde > 0)
        {
            EndlessScorePanel.AddEndlessScore(EndGarde);
            EndlessScorePanel.UltimatelyPassLevel++;
            // When AddEndlessDoubleScore returns false the next map starts here; otherwise NextMap
            // is only handed to it as a callback.
            if (!EndlessScorePanel.AddEndlessDoubleScore(NextMap))
            {
                NextMap();
            }
        }
        else if (!EndlessScorePanel.IsPopupContinue && WJUtils.IsGetFreeRewardVideoReady(false, string.Empty) && !GameArchives.IsAuditPackage())
        {
            // The flag is set before the panel opens, so a second failure in the same run skips
            // this offer.
            EndlessScorePanel.IsPopupContinue = true;
            PanelManager.Create<GameContinue>("GameContinue", GameObject.Find("Canvas"), (panel) =>
            {
                panel.mMapTemplate = mMapTemplate;
                panel.Event_Continue = () => PlayMap(mMapTemplate);
            }, PanelManager.CloseType.FadeIn);
        }
        else
        {
            // 与 GameContinue.ToGameResultE 相同：先记下最终分数和关卡，再结束无尽
            PanelManager.Create<GameResultE>("GameResultE", GameObject.Find("Canvas"), (render) =>
            {
                // Score and level are copied into the panel before OverEndlessGame(true) runs in
                // the same callback.
                render.mUltimatelyScore = EndlessScorePanel.EndlessScore;
                render.mUltimatelyPassLevel = EndlessScorePanel.UltimatelyPassLevel;
                EndlessScorePanel.OverEndlessGame(true);
                render.mMapTemplate = mMapTemplate;
            }, PanelManager.CloseType.MoveIn, 0.3f);
        }
    }

    protected override void OnClickBack()
    {
        EndlessScorePanel.OverEndlessGame(false);
        PanelManager.Create<MapClassPanel>("MapClassPanel", GameObject.Find("Canvas"), (panel) =>
        {
            panel.FromType = 3;
        }, PanelManager.CloseType.MoveIn);
    }

    private void NextMap()
    {
        // Reads the level after the increment in GameResult, so level 4 finished leads to the map
        // for level 5.
        PlayMap(GameArchives.GetMapEndlessTemp(EndlessScorePanel.UltimatelyPassLevel));
    }

    private void PlayMap(MapTemplate temp)
    {
        PanelManager.Create<MapEndless>("MapEndless", GameObject.Find("Canvas"), (render) =>
        {
            render.mMapTemplate = temp;
        });
    }
}
