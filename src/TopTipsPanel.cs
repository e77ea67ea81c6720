/*
 * Keeps the most recently awakened instance in a static field and toggles its banner child, hidden
 * in Awake and shown with new label text by AddText.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 顶部提示横幅：AddText 显示文本，Hide 收起
/// </summary>
public class TopTipsPanel : MonoBehaviour
{
    public static TopTipsPanel sTopTipsPanel;

    private GameObject mBanner;

    void Awake()
    {
        // AddText and Hide rely on Awake having run first, since mBanner is only set here.
        sTopTipsPanel = this;
        mBanner = WJUtils.FindGameObjectByName(gameObject, "banner");
        mBanner.SetActive(false);
    }

    public void AddText(string text)
    {
        WJUtils.FindComponent<Text>(mBanner, "lb_tips").text = text;
        mBanner.SetActive(true);
    }

    public void Hide()
    {
        mBanner.SetActive(false);
    }
}
