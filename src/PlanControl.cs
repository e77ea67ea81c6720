/*
 * Shows the star popup child named popup_0 followed by the count, plays a star sound, and writes a
 * final count into the lb_count label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画线进度上的星级：进度经过每个刻度时弹出一颗星（4 皇冠，5 超出），结束时显示最终数量
/// </summary>
public class PlanControl : MonoBehaviour
{
    public void PopupStarCount(int count)
    {
        WJUtils.FindGameObjectByName(gameObject, "popup_0" + count).SetActive(true);
        Common.PlaySoundEffect("SFX:star");
    }

    public void PopupStarEnd(int count)
    {
        WJUtils.FindComponent<Text>(gameObject, "lb_count").text = count.ToString();
    }
}
