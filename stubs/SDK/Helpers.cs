// Stand-in for the maker's SDK: AppsFlyerEventHelper and FacebookEventHelper (attribution), SettingReader (the SDK's settings),
// CrossPromoView (cross promotion, never ready here, so Show returns false), TopGdprTips (the consent
// banner), NCUtils (share) and WJSound2D (sound; the background music mute is kept across launches).
// Each prints what it was asked to do.
using UnityEngine;

public static class AppsFlyerEventHelper
{
    public static void stopTracking()
    {
        SdkLog.Call("AppsFlyerEventHelper.stopTracking");
    }
}

public static class FacebookEventHelper
{
    public static void LogCustomEvent(string eventName, params object[] args)
    {
        SdkLog.Call("FacebookEventHelper.LogCustomEvent", eventName, string.Join(", ", args));
    }
}

public class SettingReader
{
    public static SettingReader ScriptableObject { get; } = new SettingReader();

    SystemLanguage mLanguage = SystemLanguage.English;

    public SystemLanguage Language
    {
        get { return mLanguage; }
        set
        {
            mLanguage = value;
            SdkLog.Call("SettingReader.Language", value);
        }
    }
}

public class CrossPromoView
{
    public static CrossPromoView _instance;

    public static void Init()
    {
        SdkLog.Call("CrossPromoView.Init");
        _instance = new CrossPromoView();
    }

    public bool Show(float x, float y, float width, float height, float rotation)
    {
        SdkLog.Call("CrossPromoView.Show", x, y, width, height, rotation);
        return false;
    }

    public bool IsReady()
    {
        return false;
    }

    public void Hide()
    {
        SdkLog.Call("CrossPromoView.Hide");
    }
}

public static class TopGdprTips
{
    public static bool isshow;
}

public static class NCUtils
{
    public static void ShareMore(string text, string url, string imagePath)
    {
        SdkLog.Call("NCUtils.ShareMore", text, url, imagePath);
    }
}

public static class WJSound2D
{
    public static bool MuteBackground
    {
        get { return PlayerPrefs.GetInt("WJ-MuteBackground", 0) == 1; }
        set
        {
            SdkLog.Call("WJSound2D.MuteBackground", value);
            PlayerPrefs.SetInt("WJ-MuteBackground", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static void Play(string name)
    {
        SdkLog.Call("WJSound2D.Play", name);
    }

    public static void Stop(string name)
    {
        SdkLog.Call("WJSound2D.Stop", name);
    }
}
