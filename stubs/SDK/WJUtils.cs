// Stand-in for the maker's SDK: WJUtils, the native bridge. Each call prints what it was asked to do.
// The consent dialog event is raised once, on the first frame of a launch with no stored choice.
using System;
using UnityEngine;

public static class WJUtils
{
    public static event Action OnShowGDPRDialog;
    public static event Action onInterstitialStart;
    public static event Action onInterstitialStop;
    public static event Action<string, int> OnGetFreeRewardVideoStart;
    public static event Action<string, int> OnGetFreeRewardVideoClose;
    public static event Action<int> onAdsClick;
    public static event Action<string> OnIapFail;

    static string sLastRewardVideoLockKey = string.Empty;

    /// <summary>Runs the SDK's part of each frame.</summary>
    class Runner : MonoBehaviour
    {
        void Start()
        {
            if (!Gdpr.HasChoice() && OnShowGDPRDialog != null)
            {
                OnShowGDPRDialog();
            }
        }
    }

    public static void Start(string appId, string facebookClientToken)
    {
        SdkLog.Call("WJUtils.Start", appId, facebookClientToken);
        GameObject sdk = new GameObject("WJUtils");
        UnityEngine.Object.DontDestroyOnLoad(sdk);
        sdk.AddComponent<Runner>();
    }

    public static void UpdateMoreGameData(string moreGamesId)
    {
        SdkLog.Call("WJUtils.UpdateMoreGameData", moreGamesId);
    }

    public static string GetLastRewardVideoLockKey()
    {
        return sLastRewardVideoLockKey;
    }

    public static void ClearAllLocalNotifications()
    {
        SdkLog.Call("WJUtils.ClearAllLocalNotifications");
    }

    public static void AddCommonLocalNotifications(string nextDay, string thirdDay, string fourthDay)
    {
        SdkLog.Call("WJUtils.AddCommonLocalNotifications", nextDay, thirdDay, fourthDay);
    }

    /// <summary>The device the game runs on: here, the host's platform.</summary>
    public static string GetDeviceType()
    {
        return Environment.OSVersion.Platform.ToString();
    }

    public static void SetTorvilorNativeAndroidVersion(int version)
    {
        SdkLog.Call("WJUtils.SetTorvilorNativeAndroidVersion", version);
    }
}
