/*
 * Scales x and y between 0.95 and 1.05 once a second, overwriting the scale each frame.
 */
using System;
using UnityEngine;

/// <summary>
/// 启用时循环缩放（按钮呼吸效果）
/// </summary>
public class TweenScale : MonoBehaviour
{
    void Update()
    {
        float scale = 1 + 0.05f * (float)Math.Sin(Time.time * 2 * Math.PI);
        transform.localScale = new Vector3(scale, scale, 1);
    }
}
