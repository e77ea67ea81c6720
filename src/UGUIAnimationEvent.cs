/*
 * Maps event names to callbacks, so an Animator clip's events calling OnAnimationEvent with a name
 * reach code registered through SetCallBackEvent.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 动画事件：动画按事件名回调
/// </summary>
[RequireComponent(typeof(Animator))]
public class UGUIAnimationEvent : MonoBehaviour
{
    private Dictionary<string, ED_Void> mDic_Event = new Dictionary<string, ED_Void>();

    public void SetCallBackEvent(string eventName, ED_Void callback)
    {
        // Assigning by index replaces any earlier callback for that name; unknown names and null
        // callbacks do nothing when fired.
        mDic_Event[eventName] = callback;
    }

    /// <summary>
    /// 动画片段中的事件调用，参数为事件名
    /// </summary>
    public void OnAnimationEvent(string eventName)
    {
        ED_Void callback;
        if (mDic_Event.TryGetValue(eventName, out callback) && callback != null)
        {
            callback();
        }
    }
}
