/*
 * Counts a Text from its shown value toward a target, a step per frame, and raises AddEndCallback
 * on arrival.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 分数跳动：ResultValue 让文本在几帧内数到该值，数完后回调 AddEndCallback
/// </summary>
public class ScoreJumpy : MonoBehaviour
{
    public event ED_Void AddEndCallback;

    private const int JumpFrames = 20;

    private Text mText;
    private int mShowValue;
    private int mResultValue;
    private int mStep;

    public int ResultValue
    {
        set
        {
            mResultValue = value;
            // The step is a twentieth of the distance, at least 1: from 0 to 1000 it is 50, or 20
            // frames; from 0 to 7 it is 1, or 7 frames.
            mStep = Math.Max(1, Math.Abs(mResultValue - mShowValue) / JumpFrames);
        }
    }

    void Update()
    {
        if (mText == null)
        {
            mText = GetComponent<Text>();
        }
        if (mShowValue == mResultValue)
        {
            return;
        }
        // Min and Max clip the last step so the value never overshoots.
        mShowValue = mShowValue < mResultValue ? Math.Min(mShowValue + mStep, mResultValue) : Math.Max(mShowValue - mStep, mResultValue);
        mText.text = mShowValue.ToString();
        // Fires once per arrival, as later frames return early; a target equal to the shown value
        // raises nothing.
        if (mShowValue == mResultValue && AddEndCallback != null)
        {
            AddEndCallback();
        }
    }
}
