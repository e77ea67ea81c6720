/*
 * Wires the back, guide and settings buttons so each one closes this panel with a 0.3 second fade
 * and then raises its own event.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏中的设置：返回、引导、收起设置，点击后界面关闭
/// </summary>
public class SettingPanel : EffectWidget
{
    public event ED_Void Event_ClickBack;
    public event ED_Void Event_ClickGuide;
    public event ED_Void Event_ClickSetBtn;

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        WJUtils.FindComponent<Button>(gameObject, "btn_back").onClick.AddListener(() => CloseAndRaise(Event_ClickBack));
        WJUtils.FindComponent<Button>(gameObject, "btn_guide").onClick.AddListener(() => CloseAndRaise(Event_ClickGuide));
        WJUtils.FindComponent<Button>(gameObject, "btn_set").onClick.AddListener(() => CloseAndRaise(Event_ClickSetBtn));
    }

    private void CloseAndRaise(ED_Void click)
    {
        // The close is requested before the event is raised; with no subscribers the button only
        // closes the panel.
        PanelManager.ClosePanel(this, PanelManager.CloseType.FadeIn, 0.3f);
        if (click != null)
        {
            click();
        }
    }
}
