/*
 * Makes a category button: at Start it names its object from GroupNum, shows the localized name,
 * and on click opens MapListPanel under Canvas for this category.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 分类按钮：显示分类名，点击打开该分类的地图列表
/// </summary>
public class ClassifyBtn : MonoBehaviour
{
    public ClassifyTemplate mClassifyTemplate;

    void Start()
    {
        gameObject.name = "classify_" + mClassifyTemplate.GroupNum;
        GetComponent<Text>().text = Common.GetString(mClassifyTemplate.StringTempKey);
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        // The init callback runs inside Create before the new panel's Start, so MapListPanel
        // already has its category when it builds the list and never needs its NowKey lookup.
        PanelManager.Create<MapListPanel>("MapListPanel", GameObject.Find("Canvas"), (panel) =>
        {
            panel.mClassifyTemplate = mClassifyTemplate;
        });
    }
}
