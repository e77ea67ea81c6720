/*
 * Shows a pop-up that offers to open the jigsaw list. Create instantiates the prefab under the
 * Canvas, attaches this component and stores a callback. Start then wires the buttons, hooks the
 * animation event and plays the pop-in clip. Going to the jigsaw list sets the unlock flags, opens
 * the list and moves the panel out. Closing plays the out clip, whose event fades the panel out
 * and destroys it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class JigsawUnlockTips : EffectWidget
{
    /// <summary>
    /// Invoked at most once, on close, and then cleared.
    /// </summary>
    private ED_Void AnEndCallback;
    private Animator tipsAnimator;

    public static void Create(ED_Void callback)
    {
        GameObject mGameObject =
            Common.InstantiateDump("UI/Prefab/JigsawUnlockTips", GameObject.Find("Canvas"));

        JigsawUnlockTips mTips = mGameObject.AddComponent<JigsawUnlockTips>();
        mTips.AnEndCallback = callback;
    }

    private void Start()
    {
        WJUtils.FindComponent<Button>(gameObject, "btn_next").onClick.AddListener(OnClickGoJigsaw);
        WJUtils.FindComponent<Button>(gameObject, "btn_back").onClick.AddListener(OnClickClose);
        WJUtils.FindComponent<Button>(gameObject, "btn_close").onClick.AddListener(OnClickClose);

        var uguiAnimationEvent = WJUtils.FindComponent<UGUIAnimationEvent>(gameObject, "tipsAnimator");
        uguiAnimationEvent.SetCallBackEvent("ClosePanel", this.FadeClosePanel);

        tipsAnimator = WJUtils.FindComponent<Animator>(gameObject, "tipsAnimator");
        tipsAnimator.Play("mapclasstipspopup");
    }

    private void OnClickGoJigsaw()
    {
        // The preference flag is written only while it is not yet 1.
        if (PlayerPrefs.GetInt("AddJigaswMap_1.0.8", 0) != 1)
        {
            PlayerPrefs.SetInt("AddJigaswMap_1.0.8", 1);
        }

        GameArchives.IsOpenJigsaw = 1;

        PanelManager.Create<JigaswListPanel>("JigaswListPanel", GameObject.Find("Canvas"), (panel) => { panel.FromType = 1;});
        TopTipsPanel.sTopTipsPanel.Hide();
        MoveClosePanel();

        MT.Track("openJigsaw",GameArchives.GetNowLevelKey(),0);
    }
    
    private void OnClickClose()
    {
        MT.Track("openJigsaw",GameArchives.GetNowLevelKey(),1);
        // The out clip fires the ClosePanel event, which fades the panel out and destroys it.
        // Because of that, the callback below runs before the panel goes away.
        tipsAnimator.Play("mapclasstipsout");
        if (AnEndCallback != null)
        {
            AnEndCallback();
            AnEndCallback = null;
        }
    }


    private void MoveClosePanel()
    {
        MoveOutAndDestroy();
    }

    private void FadeClosePanel()
    {
        FadeOutAndDestroy();
    }
}
