/*
 * Static helpers shared by the panels. It keeps a sound on/off setting in PlayerPrefs, fetches
 * localized text from StringsTemplate, and reads camera or screen pixels into textures. It also
 * formats store prices, records where an interstitial was shown, and opens the store rating page
 * at most once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公共方法
/// </summary>
public class Common
{
    //最近一次展示插屏广告的位置，用于广告事件统计
    public static int slastShowChartBoostLocation = 0;

    /// <summary>
    /// 是否开启音效
    /// </summary>
    public static bool IsHaveSoundEffect
    {
        get
        {
            // A missing key reads as 1, so sound is on until the player turns it off.
            return PlayerPrefs.GetInt("Common-IsHaveSoundEffect", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("Common-IsHaveSoundEffect", value ? 1 : 0);
            // Save writes the change at once instead of waiting for the app to quit.
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 多语言文本
    /// </summary>
    public static string GetString(string key)
    {
        return StringsTemplate.Tem(key).text;
    }

    public static bool IsAdsRemoved()
    {
        return WJUtils.IsAdsRemoved();
    }

    /// <summary>
    /// 截屏：相机画面读入一张贴图
    /// </summary>
    public static Texture2D Snapshoot(Camera camera, int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        // Render draws the camera into its current target, and ReadPixels then copies from the
        // active render target starting at its lower-left corner.
        camera.Render();
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        return texture;
    }

    /// <summary>
    /// 商品价格（isInteger 时只取整数部分）
    /// </summary>
    public static string GetProductNumericPriceByIapId(string iapId, bool isInteger = false)
    {
        string price = WJUtils.GetProductPrice(iapId);
        // With isInteger, everything from the first period on is cut: "4.99" becomes "4". A price
        // without a period, such as "5", comes back as it is.
        return isInteger && price.Contains(".") ? price.Substring(0, price.IndexOf('.')) : price;
    }

    public static string GetProductCurrencyCodeByIapId(string iapId)
    {
        return WJUtils.GetProductCurrencyCode(iapId);
    }

    /// <summary>
    /// 播放音效（音效开启时）
    /// </summary>
    public static void PlaySoundEffect(string name)
    {
        if (IsHaveSoundEffect)
        {
            WJSound2D.Play(name);
        }
    }

    /// <summary>
    /// 把 key 对应的文本（可带格式参数）填入 root 下名为 child 的 Text
    /// </summary>
    public static void SetString(GameObject root, string child, string key, params object[] args)
    {
        // The localized text is a format string: with text "Map {0}" and args 3, the Text shows
        // "Map 3".
        WJUtils.FindComponent<Text>(root, child).text = string.Format(GetString(key), args);
    }

    /// <summary>
    /// 截屏：读取屏幕左下角 (x, y) 起 width x height 的区域
    /// </summary>
    public static Texture2D Snapshoot(int width, int height, int x = 0, int y = 0)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.ReadPixels(new Rect(x, y, width, height), 0, 0);
        return texture;
    }

    /// <summary>
    /// 展示插屏广告，并记录展示位置用于广告事件统计
    /// </summary>
    public static void ShowChartBoost(bool isShow, bool isLevelEnd = false, int location = 0)
    {
        if (isShow)
        {
            // The location is stored before WJUtils.ShowInterstitial is called, so it belongs to
            // this showing.
            slastShowChartBoostLocation = location;
            WJUtils.ShowInterstitial();
        }
    }

    /// <summary>
    /// 停止音效（音效开启时）
    /// </summary>
    public static void StopSoundEffect(string name)
    {
        if (IsHaveSoundEffect)
        {
            WJSound2D.Stop(name);
        }
    }

    /// <summary>
    /// 实例化 Resources 下的预制体，放在 parent 下
    /// </summary>
    public static GameObject InstantiateDump(string path, GameObject parent)
    {
        return WJUtils.InstantiatePrefab(path, parent);
    }

    /// <summary>
    /// 首次评分：只弹出一次商店评分页
    /// </summary>
    public static void ShowFirstTimeRate()
    {
        // The flag is saved before the page opens, so later calls skip the prompt even if the app
        // leaves the foreground right away.
        if (PlayerPrefs.GetInt("Common-FirstTimeRate", 0) == 0)
        {
            PlayerPrefs.SetInt("Common-FirstTimeRate", 1);
            PlayerPrefs.Save();
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.drawgame");
        }
    }
}
