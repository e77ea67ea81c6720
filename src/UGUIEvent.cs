/*
 * Forwards the EventSystem's click, down and up pointer callbacks on this UI object to C# events,
 * skipping any event with no subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UI 点击、按下、抬起事件
/// </summary>
public class UGUIEvent : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public event Action<PointerEventData> onPointerClick;
    public event Action<PointerEventData> onPointerDown;
    public event Action<PointerEventData> onPointerUp;

    /// <summary>
    /// These need an EventSystem in the scene and a raycast target here; on release Unity sends the
    /// up callback before the click.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (onPointerClick != null)
        {
            onPointerClick(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onPointerDown != null)
        {
            onPointerDown(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onPointerUp != null)
        {
            onPointerUp(eventData);
        }
    }
}
