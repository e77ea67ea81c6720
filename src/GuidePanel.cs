/*
 * Shows the map name as the localized "@1071" text followed by MapIndex, then plays the finger's
 * "Procedure_A" animation; mMapTemplate must be set before Procedure_A runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画线引导：在 mMapTemplate 的地图上演示按住画线
/// </summary>
public class GuidePanel : EffectWidget
{
    public MapTemplate mMapTemplate;

    public void Procedure_A()
    {
        WJUtils.FindComponent<Text>(gameObject, "MapName").text = Common.GetString("@1071") + mMapTemplate.MapIndex;
        WJUtils.FindComponent<Animator>(gameObject, "fingerTween").Play("Procedure_A");
    }
}
