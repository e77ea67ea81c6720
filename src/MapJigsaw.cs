/*
 * Runs one jigsaw piece. It loads the piece outline from MapConfig and sums its closed length.
 * While the input is held, the line grows at Speed per second. On release it grades the line
 * length against the outline, shows the win or lose texture, and passes the grade, the icon's
 * RectTransform and the tips flag to mJigsawEndCallback. There is one attempt per panel, and the
 * back button calls mJigsawOutGame.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 拼图关卡：按住沿拼块轮廓画线，松开后按画线长度评级，再把拼块交给拼图控制器
/// </summary>
public class MapJigsaw : EffectWidget
{
    public bool IsShowTipsLine;
    public ED_Void mJigsawOutGame;
    /// <summary>
    /// 结束回调：评级、拼块的 RectTransform、是否提示
    /// </summary>
    public Action<int, RectTransform, bool> mJigsawEndCallback;
    public JigaswModelueTemplate mJigaswModelueTemplate;

    /// <summary>
    /// Growth in width per second of holding: one second adds 340.
    /// </summary>
    private float Speed = 340;
    private float AllLenght;
    private bool IsInputDown;

    private UGUIEvent mInputEvent;
    private RectTransform mDrawLine;
    private RawImage mJigsawIcon;

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        mInputEvent = WJUtils.FindComponent<UGUIEvent>(gameObject, "input");
        mDrawLine = WJUtils.FindComponent<RectTransform>(gameObject, "drawline");
        // The line starts at zero width, keeping its height.
        mDrawLine.sizeDelta = new Vector2(0, mDrawLine.sizeDelta.y);
        mJigsawIcon = WJUtils.FindComponent<RawImage>(gameObject, "jigsawicon");
        WJUtils.FindGameObjectByNameInAllChildren(gameObject, "tipsline").SetActive(IsShowTipsLine);
        WJUtils.FindComponent<Button>(gameObject, "btn_back").onClick.AddListener(() => mJigsawOutGame());

        InitMapConfig();
        // Only press is watched at first; release is added when a press starts.
        mInputEvent.onPointerDown += OnTouchScreenBegin;
    }

    /// <summary>
    /// 轮廓点 "x,y,z|x,y,z|..."，首尾相连，总长为各边长度之和
    /// </summary>
    private void InitMapConfig()
    {
        // Without the asset, the error is logged and AllLenght stays 0.
        TextAsset ta = Resources.Load("MapConfig/" + mJigaswModelueTemplate.MapConfigName, typeof(TextAsset)) as TextAsset;
        if (ta == null)
        {
            Debug.LogError("关卡配置错误");
            return;
        }
        string[] pointDatas = ta.text.Trim().Split('|');
        for (int i = 0; i < pointDatas.Length; i++)
        {
            string[] start = pointDatas[i].Split(',');
            // The modulo joins the last point back to the first. Points "0,0,0|3,0,0|3,4,0" give
            // edges 3, 4 and 5, so the total is 12; the third value is not used.
            string[] end = pointDatas[(i + 1) % pointDatas.Length].Split(',');
            float dx = float.Parse(end[0], CultureInfo.InvariantCulture) - float.Parse(start[0], CultureInfo.InvariantCulture);
            float dy = float.Parse(end[1], CultureInfo.InvariantCulture) - float.Parse(start[1], CultureInfo.InvariantCulture);
            AllLenght += (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }

    void Update()
    {
        if (IsInputDown)
        {
            // Growth is tied to frame time, so the length depends on how long the input is held,
            // not on the frame rate.
            mDrawLine.sizeDelta += new Vector2(Time.deltaTime * Speed, 0);
        }
    }

    private void OnTouchScreenBegin(PointerEventData t)
    {
        IsInputDown = true;
        // Removing before adding keeps a single handler if press fires again before release.
        mInputEvent.onPointerUp -= OnTouchScreenEnd;
        mInputEvent.onPointerUp += OnTouchScreenEnd;
        Common.PlaySoundEffect("SFX:extend");
    }

    private void OnTouchScreenEnd(PointerEventData t)
    {
        // Both handlers are removed, so later touches do nothing.
        mInputEvent.onPointerDown -= OnTouchScreenBegin;
        mInputEvent.onPointerUp -= OnTouchScreenEnd;
        IsInputDown = false;

        int garde = GetGarde(mDrawLine.sizeDelta.x);
        mJigsawIcon.texture = Common_Locality.GetJigaswTexture(garde > 0 ? mJigaswModelueTemplate.WinTexture : mJigaswModelueTemplate.LoseTexture);
        mJigsawEndCallback(garde, mJigsawIcon.GetComponent<RectTransform>(), IsShowTipsLine);
    }

    /// <summary>
    /// 评级：不足 LineOne 或超出总长 5 以上为 0，总长 ±5 以内为 4
    /// </summary>
    private int GetGarde(float darwLength)
    {
        // With AllLenght 100 and thresholds 0.5, 0.7 and 0.9, lengths of 40, 60, 80, 92 and 97
        // give grades 0, 1, 2, 3 and 4. Any length over 105 gives 0.
        if (darwLength < AllLenght * mJigaswModelueTemplate.LineOne || darwLength > AllLenght + 5)
        {
            return 0;
        }
        if (darwLength < AllLenght * mJigaswModelueTemplate.LineTwo)
        {
            return 1;
        }
        if (darwLength < AllLenght * mJigaswModelueTemplate.LineThree)
        {
            return 2;
        }
        if (darwLength < AllLenght - 5)
        {
            return 3;
        }
        return 4;
    }
}
