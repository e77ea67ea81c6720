/*
 * Sets up the mode menu. Endless is enabled once the pass count reaches
 * GameArchives.UnLockEndlessLevelCount, and jigsaw follows its own flag. Classic opens
 * GeneralClassifyPanel. Endless starts a new run and opens the map for its current level. Jigsaw
 * opens the jigsaw list with FromType 1.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 模式选择界面：经典、无尽、拼图
/// </summary>
public class MapClassPanel : EffectWidget
{
    /// <summary>
    /// 打开来源：1 首页，2 分类界面返回，3 结果界面
    /// </summary>
    public int FromType;

    private Button Btn_Classic;
    private Button Btn_Endless;
    private Button Btn_Jigsaw;

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        InitUI();/////  初始化UI  /////
    }

    private void InitUI()
    {
        Btn_Classic = WJUtils.FindComponent<Button>(gameObject, "btn_classic");
        Btn_Endless = WJUtils.FindComponent<Button>(gameObject, "btn_endless");
        Btn_Jigsaw = WJUtils.FindComponent<Button>(gameObject, "btn_jigsaw");

        // 通关数达到要求后开启无尽模式
        if (GameArchives.GetPassLevelCount() >= GameArchives.UnLockEndlessLevelCount)
        {
            // This branch only sets the flag to 1 and never clears it, so falling below the count
            // later does not lock endless again.
            GameArchives.IsOpenEndless = 1;
        }
        Btn_Endless.interactable = GameArchives.IsOpenEndless == 1;
        Btn_Jigsaw.interactable = GameArchives.IsOpenJigsaw == 1;
        Btn_Classic.onClick.AddListener(OnClickClassic);
        Btn_Endless.onClick.AddListener(OnClickEndless);
        Btn_Jigsaw.onClick.AddListener(OnClickJigsaw);
    }

    private void OnClickClassic()
    {
        PanelManager.Create<GeneralClassifyPanel>("GeneralClassifyPanel", GameObject.Find("Canvas"), null);
    }

    private void OnClickEndless()
    {
        // The run is started before the panel is built, so the level read in the init callback
        // belongs to the new run.
        EndlessScorePanel.StartEndlessGame(false);
        PanelManager.Create<MapEndless>("MapEndless", GameObject.Find("Canvas"), (render) =>
        {
            render.mMapTemplate = GameArchives.GetMapEndlessTemp(EndlessScorePanel.UltimatelyPassLevel);
        });
    }

    private void OnClickJigsaw()
    {
        PanelManager.Create<JigaswListPanel>("JigaswListPanel", GameObject.Find("Canvas"), (panel) =>
        {
            panel.FromType = 1;
        });
    }
}
