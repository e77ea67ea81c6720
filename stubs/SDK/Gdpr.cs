// Stand-in for the maker's SDK: the consent (GDPR) dialog. The player counts as in the EU; every choice
// is given until changed. Showing the dialog or making a change records the choices, prints them
// and runs the given callbacks.
using System;
using UnityEngine;

public static class Gdpr
{
    static readonly string[] sChoices = { "ANALYTICS", "MT" };

    public static bool GetChoose(string choice)
    {
        return PlayerPrefs.GetInt("Gdpr-" + choice, 1) == 1;
    }

    public static bool MTIsOpen()
    {
        return GetChoose("MT");
    }

    internal static bool HasChoice()
    {
        return PlayerPrefs.HasKey("Gdpr-Type");
    }

    public static bool IsEu()
    {
        return true;
    }

    public static void ChangeToThis(int type, Action onClose, Action<int, string> onChange)
    {
        SdkLog.Call("Gdpr.ChangeToThis", type);
        Record(type, onClose, onChange);
    }

    public static void ShowOnAppLaunch(Action onClose, Action<int, string> onChange)
    {
        SdkLog.Call("Gdpr.ShowOnAppLaunch");
        Record(0, onClose, onChange);
    }

    static void Record(int type, Action onClose, Action<int, string> onChange)
    {
        string chosen = string.Empty;
        foreach (string choice in sChoices)
        {
            PlayerPrefs.SetInt("Gdpr-" + choice, GetChoose(choice) ? 1 : 0);
            chosen += (chosen.Length > 0 ? ";" : string.Empty) + choice + "=" + PlayerPrefs.GetInt("Gdpr-" + choice);
        }
        PlayerPrefs.SetInt("Gdpr-Type", type);
        PlayerPrefs.Save();
        if (onChange != null)
        {
            onChange(type, chosen);
        }
        if (onClose != null)
        {
            onClose();
        }
    }
}
