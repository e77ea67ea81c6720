/*
 * Shows Value over MaxValue as the fill Image's fillAmount, redrawn whenever either changes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 进度条：Value / MaxValue 显示为 fill 的填充量
/// </summary>
public class UGUISlider : MonoBehaviour
{
    private float mValue;
    private float mMaxValue = 1;

    public float Value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            // Value 3 over MaxValue 4 gives 0.75; MaxValue 0 gives infinity or NaN, not an
            // exception.
            WJUtils.FindComponent<Image>(gameObject, "fill").fillAmount = mValue / mMaxValue;
        }
    }

    public float MaxValue
    {
        get { return mMaxValue; }
        set
        {
            mMaxValue = value;
            // Reassigning Value redraws the fill against the new maximum.
            Value = mValue;
        }
    }
}
