/*
 * Builds the category screen: one ClassifyBtn per ClassifyTemplate, cloned from a model button
 * into a vertical layout, plus a back button to MapClassPanel. On the first visit, a tutorial
 * fades in an overlay canvas, moves the first button out of the layout and plays a finger
 * animation on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;

/// <summary>
/// 常规级界面
/// </summary>
public class GeneralClassifyPanel : EffectWidget
{
    private List<ClassifyBtn> mLis_ClassifyBtn = new List<ClassifyBtn>();  //经典、常规、冲刺分类按钮集

    private Animator fingerTween;
    private Button Btn_Back;
    private GameObject Model_Classify;  //经典、常规、冲刺分类按钮模型
    private VerticalLayoutGroup vlg_Group;

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        // InitUI must run first because InitTemp and ShowBtn use the fields it fills.
        InitUI();/////  初始化UI  /////
        InitTemp();/////  初始化模板  /////
        InitEvent();/////  初始化事件  /////
        InitNewPlayer(); //新手引导
    }

    private void InitUI()
    {
        fingerTween = WJUtils.FindComponent<Animator>(gameObject, "fingerTween");
        Btn_Back = WJUtils.FindComponent<Button>(gameObject, "btn_back");
        Model_Classify = WJUtils.FindGameObjectByName(gameObject, "btn_classify");
        vlg_Group = WJUtils.FindComponent<VerticalLayoutGroup>(gameObject, "group");
    }

    private void InitTemp()
    {
        List<ClassifyTemplate> lisClassifyTemp = ClassifyTemplate.Lis();
        for (int i = 0; i < lisClassifyTemp.Count; i++)
        {
            // Each template gets a clone of the btn_classify model under the layout group, made
            // active and given a ClassifyBtn holding that template, in list order.
            GameObject childGO = GameObject.Instantiate(Model_Classify, vlg_Group.transform);
            ClassifyBtn childClassifyBtn = childGO.AddComponent<ClassifyBtn>();
            childGO.gameObject.SetActive(true);

            childClassifyBtn.mClassifyTemplate = lisClassifyTemp[i];

            mLis_ClassifyBtn.Add(childClassifyBtn);
        }
    }

    private void InitEvent()
    {
        Btn_Back.onClick.AddListener(OnClickBack);
    }
    private void InitNewPlayer()
    {
        // The tutorial runs only while this preference is 0; the overlay fades from 0.1 to full
        // alpha over 0.1 seconds before the finger appears.
        if (PlayerPrefs.GetInt("GeneralClassifyPanel-NewPlayer", 0) == 0)
        {
            WJUtils.FindComponent<GraphicRaycaster>(gameObject, "Canvas").ignoreReversedGraphics = true;
            WJUtils.FindComponent<Canvas>(gameObject, "Canvas").gameObject.SetActive(true);
            CanvasGroup cg = WJUtils.FindComponent<CanvasGroup>(gameObject, "Canvas");
            cg.alpha = 0.1f;

            DOTween.To(() => cg.alpha, a => { cg.alpha = a; }, 1f, 0.1f).OnComplete(
                () =>
                {
                    ShowBtn();
                });
        }
    }
    private void ShowBtn()
    {
        // The layout is disabled first so moving the first button out does not reflow the others;
        // at least one template is needed, since index 0 is read.
        vlg_Group.enabled = false;
        fingerTween.gameObject.SetActive(true);
        GameObject go = WJUtils.FindGameObjectByName(mLis_ClassifyBtn[0].gameObject, "pos");
        fingerTween.transform.parent = go.transform;
        fingerTween.transform.localPosition = Vector2.zero;
        fingerTween.Play("fingerclick");
        mLis_ClassifyBtn[0].transform.parent = WJUtils.FindComponent<RectTransform>(gameObject, "NewPlayerTer").transform;
        // The flag is saved only after the finger shows, so quitting during the fade repeats the
        // tutorial.
        PlayerPrefs.SetInt("GeneralClassifyPanel-NewPlayer", 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 返回
    /// </summary>
    private void OnClickBack()
    {
        PanelManager.Create<MapClassPanel>("MapClassPanel", GameObject.Find("Canvas"), delegate (MapClassPanel panel)
        {
            panel.FromType = 2;
        }, PanelManager.CloseType.MoveIn);
    }
}
