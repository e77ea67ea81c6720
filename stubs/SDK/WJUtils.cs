// Stand-in for the maker's SDK: WJUtils, the native bridge. Each call prints what it was asked to do.
// The consent dialog event is raised once, on the first frame of a launch with no stored choice.
// Ads are always ready: showing one raises its start event at once and its stop or close event on
// the next frame; a rewarded video unlocks its key. The finders make a missing child under the object they search, prefabs being blank. The store
// answers unpaid: a purchase fails, a restore finds nothing and no product data is loaded.
using System;
using System.Collections.Generic;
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
    static readonly HashSet<string> sUnlocked = new HashSet<string>();
    static readonly List<Action> sNextFrame = new List<Action>();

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

        void Update()
        {
            Action[] due = sNextFrame.ToArray();
            sNextFrame.Clear();
            foreach (Action action in due)
            {
                action();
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

    public static GameObject FindGameObjectByNameInAllChildren(GameObject parent, string name)
    {
        GameObject found = FindInChildren(parent.transform, name);
        if (found == null)
        {
            found = new GameObject(name);
            found.transform.SetParent(parent.transform, false);
        }
        return found;
    }

    static GameObject FindInChildren(Transform parent, string name)
    {
        foreach (Transform child in parent.mChildren)
        {
            GameObject found = child.name == name ? child.gameObject : FindInChildren(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static GameObject FindGameObjectByName(GameObject parent, string name)
    {
        return FindGameObjectByNameInAllChildren(parent, name);
    }

    /// <summary>Instantiates the prefab at that Resources path under the parent.</summary>
    public static GameObject InstantiatePrefab(string path, GameObject parent)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path, typeof(GameObject)), parent.transform);
        go.name = path.Substring(path.LastIndexOf('/') + 1);
        return go;
    }

    public static void RegisterNotification()
    {
        SdkLog.Call("WJUtils.RegisterNotification");
    }

    public static T FindComponent<T>(GameObject parent, string name) where T : Component
    {
        return FindGameObjectByNameInAllChildren(parent, name).GetComponent<T>();
    }

    public static bool IsAdsRemoved()
    {
        return PlayerPrefs.GetInt("WJ-AdsRemoved", 0) == 1;
    }

    public static void SetAdsRemoved(bool removed)
    {
        SdkLog.Call("WJUtils.SetAdsRemoved", removed);
        PlayerPrefs.SetInt("WJ-AdsRemoved", removed ? 1 : 0);
    }

    public static void HideAds()
    {
        SdkLog.Call("WJUtils.HideAds");
    }

    public static void InAppPurchase(int tag, string iapId, Action<int, string> callback)
    {
        SdkLog.Call("WJUtils.InAppPurchase", tag, iapId);
        if (OnIapFail != null)
        {
            OnIapFail(iapId);
        }
    }

    public static void InAppRestore(int tag, Action<int, string> callback)
    {
        SdkLog.Call("WJUtils.InAppRestore", tag);
    }

    public static string GetProductPrice(string iapId)
    {
        return string.Empty;
    }

    public static string GetProductCurrencyCode(string iapId)
    {
        return string.Empty;
    }

    public static bool IsInterstitialReady()
    {
        return true;
    }

    public static void ShowInterstitial()
    {
        SdkLog.Call("WJUtils.ShowInterstitial");
        if (onInterstitialStart != null)
        {
            onInterstitialStart();
        }
        sNextFrame.Add(() =>
        {
            if (onInterstitialStop != null)
            {
                onInterstitialStop();
            }
        });
    }

    public static bool IsGetFreeRewardVideoReady(bool showTips, string lockKey)
    {
        return true;
    }

    public static void PlayGetFreeRewardVideo(string lockKey, bool showTips = false)
    {
        SdkLog.Call("WJUtils.PlayGetFreeRewardVideo", lockKey);
        sLastRewardVideoLockKey = lockKey;
        if (OnGetFreeRewardVideoStart != null)
        {
            OnGetFreeRewardVideoStart(lockKey, 1);
        }
        sNextFrame.Add(() =>
        {
            sUnlocked.Add(lockKey);
            if (OnGetFreeRewardVideoClose != null)
            {
                OnGetFreeRewardVideoClose(lockKey, 1);
            }
        });
    }

    public static bool IsGetFreeUnlocked(string lockKey)
    {
        return sUnlocked.Contains(lockKey);
    }
}
