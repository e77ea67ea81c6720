/*
 * Spawns the tip prefab under the scene's Canvas, writes the text into its label, and destroys it
 * two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 短暂显示的提示信息
/// </summary>
public class PopupTipsPanel : MonoBehaviour
{
    public static void PopupTips(string text)
    {
        GameObject go = Common.InstantiateDump("UI/Prefab/PopupTipsPanel", GameObject.Find("Canvas"));
        WJUtils.FindComponent<Text>(go, "lb_tips").text = text;
        Destroy(go, 2f);
    }
}
