// Stand-in for the maker's SDK: AppsFlyerEventHelper (attribution), SettingReader (the SDK's settings)
// and CrossPromoView (cross promotion, never ready here). Each prints what it was asked to do.
using UnityEngine;

public static class AppsFlyerEventHelper
{
    public static void stopTracking()
    {
        SdkLog.Call("AppsFlyerEventHelper.stopTracking");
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
}
