/*
 * Lists every non-empty jigsaw template as a button, sorted by JigaswIndex, cloned from the hidden
 * "btn_jigasw" model into "group". GameArchives gives each jigsaw's progress; a negative value
 * leaves its button locked and blank. A click continues an unfinished jigsaw in JigsawController
 * or shows JigsawOver for a finished one, and the back button returns to MapClassPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拼图列表界面
/// </summary>
public class JigaswListPanel : EffectWidget
{
    /// <summary>
    /// 打开来源：1 模式选择，2 拼图中返回，3 结果界面
    /// </summary>
    public int FromType;

    private Button Btn_Back;
    private GameObject Model_Jigasw;  //拼图按钮模型
    private RectTransform mGroup;

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        // InitUI runs first because InitTemp clones Model_Jigasw into mGroup, and both are found
        // there.
        InitUI();/////  初始化UI  /////
        InitTemp();/////  初始化模板  /////
    }

    private void InitUI()
    {
        Btn_Back = WJUtils.FindComponent<Button>(gameObject, "btn_back");
        Btn_Back.onClick.AddListener(OnClickBack);
        Model_Jigasw = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "btn_jigasw");
        // The model stays hidden; only its clones are switched on.
        Model_Jigasw.SetActive(false);
        mGroup = WJUtils.FindComponent<RectTransform>(gameObject, "group");
    }

    /// <summary>
    /// 每张拼图一个按钮：有记录的可打开，显示进度
    /// </summary>
    private void InitTemp()
    {
        List<JigaswTemplate> lisJigaswTemp = JigaswTemplate.Lis();
        lisJigaswTemp.Sort((a, b) => a.JigaswIndex.CompareTo(b.JigaswIndex));
        foreach (JigaswTemplate temp in lisJigaswTemp)
        {
            if (temp.IsNull)
            {
                continue;
            }
            // A negative progress value means no record: the button below is disabled and shows no
            // count.
            int plan = GameArchives.GetJigsawGarde(temp.key);
            GameObject childGO = Instantiate(Model_Jigasw, mGroup.transform);
            childGO.name = "jigsaw_" + temp.JigaswIndex;
            childGO.SetActive(true);
            childGO.GetComponent<RawImage>().texture = Common_Locality.GetJigaswTexture(temp.IconName);
            // Progress is shown against the piece count: 3 of 8 reads "3/8".
            childGO.GetComponent<Text>().text = plan < 0 ? string.Empty : plan + "/" + temp.ModuleMapCount;
            Button btn = childGO.GetComponent<Button>();
            btn.interactable = plan >= 0;
            // temp and plan are fresh variables on each pass of foreach, so each button keeps its
            // own jigsaw and progress.
            btn.onClick.AddListener(() => OnClickJigasw(temp, plan));
        }
    }

    private void OnClickJigasw(JigaswTemplate temp, int plan)
    {
        // Progress below the piece count means pieces are left. For example, 5 of 8 opens
        // JigsawController, while 8 of 8 opens JigsawOver with 8 as both its total and progress.
        if (plan < temp.ModuleMapCount)
        {
            // CreateOtherPanel records the controller as the panel that later MoveIn panels leave
            // open.
            PanelManager.CreateOtherPanel<JigsawController>("JigsawController", GameObject.Find("Canvas"), (panel) =>
            {
                panel.mJigaswTemplate = temp;
            });
        }
        else
        {
            PanelManager.Create<JigsawOver>("JigsawOver", GameObject.Find("Canvas"), (panel) =>
            {
                panel.mAllGarde = plan;
                panel.mJigsawPlan = plan;
                panel.mJigaswTemplate = temp;
            });
        }
    }

    /// <summary>
    /// 返回
    /// </summary>
    private void OnClickBack()
    {
        // MoveIn slides the mode panel in and closes this list.
        PanelManager.Create<MapClassPanel>("MapClassPanel", GameObject.Find("Canvas"), delegate (MapClassPanel panel)
        {
            panel.FromType = 2;
        }, PanelManager.CloseType.MoveIn);
    }
}
