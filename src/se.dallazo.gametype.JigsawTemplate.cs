using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using se.dallazo;

public partial class JigaswModelueTemplate
{
    public string key;
    public int MapIndex;
    public int Tier;
    public string JigaswName;
    public float LineOne;
    public float LineTwo;
    public float LineThree;
    public string MapRect;
    public string MapConfigName;
    public string WinTexture;
    public string LoseTexture;

    public string GameStartManage;
    public string GameOverManage;
    protected static Dictionary<string, JigaswModelueTemplate> msData;

    /// <summary>
    /// Matches entries whose key, with a trailing colon, starts with the given parts joined by
    /// colons. Keys "3" and "3:1" both match Lis(3), but "31" does not. With no arguments every
    /// entry is returned.
    /// </summary>
    public static List<JigaswModelueTemplate> Lis(params object[] keys)
    {
        Dic();
        string key = string.Empty;
        foreach (var i in keys)
        {
            key += i.ToString() + ":";
        }
        List<JigaswModelueTemplate> temp = new List<JigaswModelueTemplate>();
        foreach (var i in msData)
        {
            // The appended colon stops a partial part from matching a longer number.
            if ((i.Key.ToString() + ":").StartsWith(key))
            {
                temp.Add(i.Value);
            }
        }
        return temp;
    }
}
