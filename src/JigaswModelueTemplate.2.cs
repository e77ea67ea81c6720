using System.Collections.Generic;
using cw.accounting;
using DG.Tweening;
using libx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityObject = UnityEngine.Object;
using System.Text;

//拼图模块数据模板
public partial class JigaswModelueTemplate {
    /// <summary>
    /// Joins all keys with ":" in order, so ("a", 2) looks up "a:2". An empty keys array throws on
    /// keys[0], and a null key throws on ToString.
    /// </summary>
    public static JigaswModelueTemplate Tem(params object[] keys) {
        // The table must be filled before lookup.
        Dic();
        StringBuilder sb = new StringBuilder(keys[0].ToString());
        if (keys.Length > 1) {
            for (int i = 1;i < keys.Length;i++) {
                sb.Append(":").Append(keys[i].ToString());
            }
        }

        JigaswModelueTemplate ret;
        if (msData.TryGetValue(sb.ToString(), out ret)) {
            return ret;
        }

        // A missing key returns null.
        return null;
    }

    //模板对象集合
    protected static Dictionary<string, JigaswModelueTemplate> msData = new Dictionary<string, JigaswModelueTemplate>();
    //是否初始化过
    protected static bool msIsInit = false;
}
