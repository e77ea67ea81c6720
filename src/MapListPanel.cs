/*
 * Lists a category's maps as buttons cloned from "btn_map", sorted by MapIndex. If no category was
 * given, it finds one from NowKey's map. Each button shows 0 to 3 stars, with a crown for grade 4,
 * and is enabled only when the grade is at least 0. A three-star map first offers a reward video
 * that starts the map without the tips button; every other start shows it. Back opens
 * GeneralClassifyPanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地图列表界面：一个分类的地图及其评级
/// </summary>
public class MapListPanel : EffectWidget
{
    /// <summary>
    /// 从地图返回时的地图Key，用于找到它所在的分类
    /// </summary>
    public string NowKey;
    public ClassifyTemplate mClassifyTemplate;

    private Button Btn_Back;
    private GameObject Model_Map;  //地图按钮模型
    private RectTransform mGroup;
    private MapTemplate mCrownMapTemplate;

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        InitUI();/////  初始化UI  /////
        InitTemp();/////  初始化模板  /////
    }

    private void InitUI()
    {
        Btn_Back = WJUtils.FindComponent<Button>(gameObject, "btn_back");
        Btn_Back.onClick.AddListener(OnClickBack);
        Model_Map = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "btn_map");
        Model_Map.SetActive(false);
        mGroup = WJUtils.FindComponent<RectTransform>(gameObject, "group");
    }

    /// <summary>
    /// 分类中各序列的地图，按 MapIndex 排列；没有记录的地图未解锁
    /// </summary>
    private void InitTemp()
    {
        // This path runs when the panel opened with NowKey only. If NowKey's map has Sequence 3,
        // the category whose list "2,3" holds "3" is chosen.
        if (mClassifyTemplate == null)
        {
            string sequence = MapTemplate.Tem(NowKey).Sequence.ToString();
            mClassifyTemplate = ClassifyTemplate.Lis().Find((temp) => Array.IndexOf(temp.Sequence.Split(','), sequence) >= 0);
        }
        string[] sequences = mClassifyTemplate.Sequence.Split(',');
        // Membership is by string: a map with Sequence 2 belongs to a category whose list contains
        // "2".
        List<MapTemplate> lisMapTemp = MapTemplate.Lis().FindAll((temp) => !temp.IsNull && Array.IndexOf(sequences, temp.Sequence.ToString()) >= 0);
        lisMapTemp.Sort((a, b) => a.MapIndex.CompareTo(b.MapIndex));
        foreach (MapTemplate temp in lisMapTemp)
        {
            // A negative grade leaves the button disabled below.
            int garde = GameArchives.GetGarde(temp.key, temp.Sequence);
            GameObject childGO = Instantiate(Model_Map, mGroup.transform);
            childGO.name = "map_" + temp.MapIndex;
            childGO.SetActive(true);
            childGO.GetComponent<Text>().text = Common.GetString("@1071") + temp.MapIndex;
            // Grade 4 shows three stars plus the crown.
            WJUtils.FindComponent<StarControl>(childGO, "StarControl").SetStarCount(garde == 4 ? 3 : garde);
            WJUtils.FindGameObjectByName(childGO, "crown").SetActive(garde == 4);
            Button btn = childGO.GetComponent<Button>();
            btn.interactable = garde >= 0;
            btn.onClick.AddListener(() => OnClickMap(temp, garde));
        }
    }

    /// <summary>
    /// 三星的地图先询问是否看视频拿皇冠提示
    /// </summary>
    private void OnClickMap(MapTemplate temp, int garde)
    {
        if (garde == 3)
        {
            FullMarkPanel.Create(temp, (panel, isAds) =>
            {
                if (isAds)
                {
                    // The template is kept in a field because the video close handler only gets
                    // the unlock key.
                    mCrownMapTemplate = temp;
                    WJUtils.OnGetFreeRewardVideoClose += OnCrownRewardVideoClose;
                    WJUtils.PlayGetFreeRewardVideo("getCrownTips", true);
                }
                else
                {
                    panel.FadeOutAndDestroy();
                    StartMap(temp, true);
                }
            });
        }
        else
        {
            StartMap(temp, true);
        }
    }

    private void OnCrownRewardVideoClose(string getFreeLockKey, int rewarded)
    {
        // The handler removes itself first, so a single video close is handled; the map starts
        // only when the key is unlocked.
        WJUtils.OnGetFreeRewardVideoClose -= OnCrownRewardVideoClose;
        if (WJUtils.IsGetFreeUnlocked(getFreeLockKey))
        {
            StartMap(mCrownMapTemplate, false);
        }
    }

    private void StartMap(MapTemplate temp, bool isShowTipsBtn)
    {
        PanelManager.Create<MapBuilder>("MapBuilder", GameObject.Find("Canvas"), (render) =>
        {
            render.mMapTemplate = temp;
            render.mClassifyTemplate = mClassifyTemplate;
            render.IsShowTipsBtn = isShowTipsBtn;
            // The init callback also records the map as GameArchives.NowMapTemplate before the
            // builder's Start.
            GameArchives.NowMapTemplate = temp;
        });
    }

    /// <summary>
    /// 返回
    /// </summary>
    private void OnClickBack()
    {
        PanelManager.Create<GeneralClassifyPanel>("GeneralClassifyPanel", GameObject.Find("Canvas"), null);
    }
}
