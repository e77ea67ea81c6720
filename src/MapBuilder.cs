/*
 * Runs one level of a line-drawing game. Sign points loaded from a text config form a closed path,
 * holding the pointer grows a chain of line images along it, and releasing grades the drawn length
 * against thresholds set as fractions of the path's total length. SuperOnStart builds the
 * segments, the coloured hint lines and the slider nodes in a fixed order, because later steps
 * read AllLenght and mLis_LineData. Update grows the chain while the pointer is held. Release sums
 * the drawn length into DarwLength, folds the chain with rotation tweens and animates the star
 * slider. DrawEndGrade then sets EndGarde, which saving, analytics, remarks, ads and the result
 * panel all read.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The public templates and IsShowTipsBtn are assigned in the PanelManager.Create callbacks of
/// OnClickResultRetry and OnClickResultNext, and the start-up steps read them.
/// </summary>
public class MapBuilder : EffectWidget
{
    public MapTemplate mMapTemplate;
    public ClassifyTemplate mClassifyTemplate;

    private List<RectTransform> mLis_Star = new List<RectTransform>();

    private RawImage mMapIcon;
    private Text mMapName;
    private Button mBtn_Tips;
    private Button mBtn_Setting;
    private GuidePanel mGuidePanel;

    private RectTransform sp_remark01;
    private RectTransform sp_remark02;

    private Animator mAn_GameOveTween;
    private Text mlb_remark;

    private StarControl mStarControl;
    private PlanControl mPlanControl;

    private RectTransform mTherrStar;
    private RectTransform mEffectParent;

    /// <summary>
    /// Holds one entry per segment, in path order. Entry i runs from sign point i to sign point
    /// i+1, and the last entry wraps back to point 0.
    /// </summary>
    private List<LineData> mLis_LineData = new List<LineData>();
    private List<RectTransform> mLis_SignPoint = new List<RectTransform>();

    /// <summary>
    /// Sets how fast the active line image grows, in units per second, while the pointer is held.
    /// At 340 and 60 frames per second each frame adds about 5.7 units. InitTips lowers it to 85, a
    /// quarter of that, for a slower draw.
    /// </summary>
    private float Speed = 340;
    private RectTransform mGameingPanel;
    private RectTransform mDrawParent;
    private RectTransform mDrawLine;
    private RectTransform mResultPoint;
    private RectTransform mSignPoint;
    private RectTransform mSignParent;
    private RectTransform mHintLine;
    private RectTransform mHintLine_Common;
    private RectTransform mHintLine_One_Class;
    private RectTransform mHintLine_Tow_Class;
    private RectTransform mHintLine_Three_Class;
    private RectTransform mHintLine_Tips_Class;

    private UGUISlider slider;
    private bool IsInputDown = false;
    /// <summary>
    /// Stays -1 until DrawEndGrade picks a grade from 0 to 4. A negative value means the level was
    /// left unfinished, which OnClickBack checks and InitSendMT reports as 5.
    /// </summary>
    protected int EndGarde = -1;

    /// <summary>
    /// Indexes the next segment whose fold rotation PlayEndTweens starts. OnTouchScreenEnd resets
    /// it to 0 on release.
    /// </summary>
    private int EndTweenIndex = 0;
    private UGUIEvent mInputEvent;

    /// <summary>
    /// Stays true while the tips button is offered. It becomes false once tips are in use. When
    /// false, start codes 2 and 3 show tips at once, levelEnd reports is_tips as 1, and the
    /// GameResult2 panel is not used.
    /// </summary>
    public bool IsShowTipsBtn = true;
    /// <summary>
    /// Start code 4 sets this the first time the finger guide is shown, so InitTips clears the
    /// finger and stores the seen flag.
    /// </summary>
    private bool IsFirstTips = false;

    /// <summary>
    /// SuperOnStart resets this, and InitSendMT reports the seconds elapsed since it.
    /// </summary>
    private System.DateTime mPlayGameTime = System.DateTime.Now;
    private double mPlayGameTimeS;

    /// <summary>
    /// The order of these calls matters. InitUI finds the objects the other steps use, and
    /// InitMapTemplate creates the sign points that InitOperationPath turns into segments and
    /// AllLenght. SetStarPos needs AllLenght to set the slider range.
    /// </summary>
    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        mPlayGameTime = System.DateTime.Now;

        InitUI();
        InitEvent();
        InitMapTemplate();
        InitOperationPath();
        InitGameStartManage();
        InitPlaySound();

        SetStarPos();
    }

    void Update()
    {
        // Only one segment grows per frame. It is the first segment whose drawn width is still
        // under its Length, or else the last segment. The last segment has no cap, so the line can
        // overshoot the path. Each segment up to the growing one is made visible.
        if (IsInputDown)
        {
            for (int i = 0; i < mLis_LineData.Count; i++)
            {
                mLis_LineData[i].DrawLinePoint.gameObject.SetActive(true);
                if (mLis_LineData[i].Length > mLis_LineData[i].ImgLine.sizeDelta.x || i == mLis_LineData.Count - 1)
                {
                    mLis_LineData[i].ImgLine.sizeDelta += new Vector2(Time.deltaTime * Speed, 0);
                    // Clamping a finished non-last segment to exactly its Length keeps the summed
                    // width equal to the path covered so far. The rest of that frame's growth is
                    // dropped rather than carried into the next segment.
                    if (mLis_LineData[i].ImgLine.sizeDelta.x >= mLis_LineData[i].Length && i != mLis_LineData.Count - 1)
                    {
                        mLis_LineData[i].ImgLine.sizeDelta = new Vector2(mLis_LineData[i].Length, mLis_LineData[i].ImgLine.sizeDelta.y);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Folds the drawn chain onto the path by tweening each segment to its RotAngle. The next tween
    /// is started from the completion callback, which re-enters this coroutine with EndTweenIndex
    /// advanced. The coroutine does not yield until it reaches the end.
    /// </summary>
    IEnumerator PlayEndTweens()
    {
        if (EndTweenIndex < mLis_LineData.Count)
        {
            // A segment with zero drawn width was never reached, so folding stops here and the
            // result is drawn.
            if (mLis_LineData[EndTweenIndex].ImgLine.sizeDelta.x <= 0)
            {
                StopCoroutine("PlayEndTweens");
                DrawEndGrade();
            }
            else
            {
                this.EndGamePlayTween(mLis_LineData[EndTweenIndex], () =>
                {
                    EndTweenIndex++;
                    StartCoroutine(PlayEndTweens());
                });

                // Following segments with NeedPlayNow start at the same moment, without a
                // callback, and EndTweenIndex skips past them. Example with turns -30, 20, 45,
                // -10: segments 0, 1 and 2 start together, and segment 3 starts when segment 0's
                // callback fires.
                for (int i = EndTweenIndex + 1; i < mLis_LineData.Count; i++)
                {
                    if (mLis_LineData[i].NeedPlayNow)
                    {
                        EndTweenIndex++;
                        this.EndGamePlayTween(mLis_LineData[i], null);
                    }
                    else
                        break;
                }
            }
        }
        else
        {
            StopCoroutine("PlayEndTweens");
            DrawEndGrade();
            yield return null;
        }
    }

    /// <summary>
    /// Tweens the segment's local z rotation to RotAngle linearly at 300 degrees per second, so
    /// going from 0 to -90 takes 0.3 s. Each draw line is a child of the previous line image, so
    /// this rotation is relative to the previous segment. That is why RotAngle holds the turn
    /// between segments rather than an absolute heading.
    /// </summary>
    private void EndGamePlayTween(LineData linedata, ED_Void callback = null)
    {
        DOTween.To(() => { return linedata.DrawLinePoint.localEulerAngles.z; }, a => { linedata.DrawLinePoint.localRotation = Quaternion.Euler(new Vector3(0, 0, a)); }
            , linedata.RotAngle, Mathf.Abs(linedata.DrawLinePoint.localEulerAngles.z - linedata.RotAngle) / 300)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                if (callback != null)
                    callback();
            });
    }

    /// <summary>
    /// Reports levelEnd. The result is EndGarde, or 5 while no grade exists. is_tips is 0 while the
    /// tips button is still offered and 1 once tips are in use. Play time is the seconds since
    /// start, clamped at 0 in case the clock moved back.
    /// </summary>
    private void InitSendMT()
    {
        int is_tips = IsShowTipsBtn ? 0 : 1;
        int result = EndGarde == -1 ? 5 : EndGarde;
        mPlayGameTimeS = (System.DateTime.Now - mPlayGameTime).TotalSeconds;
        if (mPlayGameTimeS < 0) mPlayGameTimeS = 0;
        MT.Track("levelEnd", result, is_tips, GameArchives.GetGarde(mMapTemplate.key,mMapTemplate.Sequence),
            GameArchives.GetMapDataCollect(mMapTemplate.key,mMapTemplate.Sequence).PlayCount,mPlayGameTimeS,
            GameArchives.GetMapDataCollect(mMapTemplate.key,mMapTemplate.Sequence).GetV6());
    }
    /// <summary>
    /// AllLenght is the sum of segment lengths in anchored-position units. DarwLength is the summed
    /// drawn width at release. The three Grade values are AllLenght times the template's LineOne,
    /// LineTwo and LineThree.
    /// </summary>
    private float AllLenght = 0;
    private float DarwLength = 0;
    private float Grade_One = 0;
    private float Grade_Two = 0;
    private float Grade_Three = 0;

    /// <summary>
    /// Looks up children by name. mStarControl and mPlanControl both come from the object named
    /// StarControl. The hint-line, sign-point and draw-line objects found here are templates that
    /// later steps clone.
    /// </summary>
    private void InitUI()
    {
        mGameingPanel = WJUtils.FindComponent<RectTransform>(gameObject, "GameingPanel");
        mHintLine = WJUtils.FindComponent<RectTransform>(gameObject, "HintLine");
        mHintLine_Common = WJUtils.FindComponent<RectTransform>(gameObject, "common");
        mHintLine_One_Class = WJUtils.FindComponent<RectTransform>(gameObject, "one_class");
        mHintLine_Tow_Class = WJUtils.FindComponent<RectTransform>(gameObject, "two_class");
        mHintLine_Three_Class = WJUtils.FindComponent<RectTransform>(gameObject, "three_class");
        mHintLine_Tips_Class = WJUtils.FindComponent<RectTransform>(gameObject, "tips_class");
        mSignPoint = WJUtils.FindComponent<RectTransform>(gameObject, "SignPoint");
        mSignParent = WJUtils.FindComponent<RectTransform>(gameObject, "SignParent");
        mDrawParent = WJUtils.FindComponent<RectTransform>(gameObject, "DrawParent");
        mDrawLine = WJUtils.FindComponent<RectTransform>(gameObject, "DrawLine");
        mResultPoint = WJUtils.FindComponent<RectTransform>(gameObject, "ResultPoint");
        mMapIcon = WJUtils.FindComponent<RawImage>(gameObject, "MapIcon");
        mMapName = WJUtils.FindComponent<Text>(gameObject, "MapName");
        mBtn_Setting = WJUtils.FindComponent<Button>(gameObject, "btn_setting");
        mBtn_Tips = WJUtils.FindComponent<Button>(gameObject, "btn_tips");
        sp_remark01 = WJUtils.FindComponent<RectTransform>(gameObject, "sp_remark01");
        sp_remark02 = WJUtils.FindComponent<RectTransform>(gameObject, "sp_remark02");
        mAn_GameOveTween = WJUtils.FindComponent<Animator>(gameObject, "GameOveTween");
        mlb_remark = WJUtils.FindComponent<Text>(gameObject, "lb_remark");
        mStarControl = WJUtils.FindComponent<StarControl>(gameObject, "StarControl");
        mPlanControl = WJUtils.FindComponent<PlanControl>(gameObject, "StarControl");
        mTherrStar = WJUtils.FindComponent<RectTransform>(gameObject, "TherrStar");
        mEffectParent = WJUtils.FindComponent<RectTransform>(gameObject, "EffectParent");
    }

    private void InitEvent()
    {
        // Only pointer-down is subscribed here; pointer-up is added on the first press. The
        // animation events come from the game-over clips that Settlement plays, and both the
        // victory and the defeat popup events lead to PopupGameResult.
        mInputEvent = GetComponent<UGUIEvent>();
        mInputEvent.onPointerDown += OnTouchScreenBegin;

        UGUIAnimationEvent anEvent = WJUtils.FindComponent<UGUIAnimationEvent>(gameObject, "GameOveTween");
        anEvent.SetCallBackEvent("PopupVictoryResult", PopupGameResult);
        anEvent.SetCallBackEvent("PopupDefeatedResult", PopupGameResult);
        anEvent.SetCallBackEvent("VictoryCloseSign", VictoryCloseSign);
        anEvent.SetCallBackEvent("DefeatedCloseSign", DefeatedCloseSign);
        mBtn_Setting.onClick.AddListener(this.OnClickSettingBtn);
    }

    /// <summary>
    /// Loads the path points from the map's config resource. A missing resource logs an error and
    /// leaves no points.
    /// </summary>
    private void InitMapTemplate()
    {
        if (mMapTemplate == null)
            return;
        mMapName.text = Common.GetString("@1071") + mMapTemplate.MapIndex;

        TextAsset ta = Resources.Load("MapConfig/" + mMapTemplate.MapConfigName, typeof(TextAsset)) as TextAsset;
        if (ta == null)
        {
            Debug.LogError("关卡配置错误");
            return;
        }
        // Points are separated by '|' and each is x,y,z, for example 0,120.5,0. Parsing with the
        // invariant culture reads the decimal point the same way in every locale. File order sets
        // path order.
        string[] LineDatas = ta.text.Split('|');
        for (int i = 0; i < LineDatas.Length; i++)
        {
            string[] pointDatas = LineDatas[i].Split(',');
            float x = float.Parse(pointDatas[0], CultureInfo.InvariantCulture);
            float y = float.Parse(pointDatas[1], CultureInfo.InvariantCulture);
            float z = float.Parse(pointDatas[2], CultureInfo.InvariantCulture);

            Vector3 pos = new Vector3(x, y, z);
            RectTransform go_sp = GameObject.Instantiate(mSignPoint);
            // Setting transform.parent keeps the world position, so localPosition is assigned
            // afterwards to place the point in SignParent's space.
            go_sp.transform.parent = mSignParent.transform;
            go_sp.transform.localPosition = pos;
            go_sp.transform.localScale = Vector3.one;
            go_sp.name = "pos_0" + i;
            go_sp.gameObject.SetActive(true);
            mLis_SignPoint.Add(go_sp);
        }
    }

    /// <summary>
    /// Builds a closed loop of segments and computes turn angles, cumulative lengths and grade
    /// thresholds. For each segment it then creates a hint line coloured by grade band, plus a
    /// hidden draw line chained under the previous one. It reads mMapTemplate's fractions, so a
    /// template must be set.
    /// </summary>
    private void InitOperationPath()
    {
        for (int i = 0; i < mLis_SignPoint.Count; i++)
        {
            LineData line = new LineData();

            // The last segment wraps to point 0, so n points give n segments. With a single point,
            // the one segment starts and ends on it and has Length 0.
            int end_point = i + 1 < mLis_SignPoint.Count ? i + 1 : 0;
            line.SetSingPoint(mLis_SignPoint[i], mLis_SignPoint[end_point]);

            mLis_LineData.Add(line);
        }

        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            int pre_data_index = i - 1 < 0 ? mLis_LineData.Count - 1 : i - 1;
            int next_data_index = i + 1 >= mLis_LineData.Count ? 0 : i + 1;
            float ang = 0;
            float Init_Ang = 0;
            // For segment 0 the reference direction is +x (start plus left, to start), so its
            // angle is an absolute heading. Later segments use the turn from the previous
            // segment's direction, since the previous start and this start span that segment.
            // InitAngle is the absolute heading in every case and orients the hint line.
            if (i == 0)
                ang = GetAngle(mLis_LineData[i].StartSign.transform.position + Vector3.left, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);
            else
                ang = GetAngle(mLis_LineData[pre_data_index].StartSign.transform.position, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);
            Init_Ang = GetAngle(mLis_LineData[i].StartSign.transform.position + Vector3.left, mLis_LineData[i].StartSign.transform.position, mLis_LineData[i].EndSign.transform.position);

            mLis_LineData[i].InitAngle = Init_Ang;
            mLis_LineData[i].SetRotAngle(ang);

            // StartLength and EndLength hold the cumulative distance at each end of the segment.
            // The last segment's end also gets the 5-unit overshoot allowance used in grading.
            mLis_LineData[i].StartLength = AllLenght;
            AllLenght += mLis_LineData[i].Length;
            mLis_LineData[i].EndLength = next_data_index == 0 ? AllLenght + 5 : AllLenght;
        }

        // For example, AllLenght 1000 with fractions 0.6, 0.8 and 0.9 gives thresholds 600, 800
        // and 900.
        Grade_One = AllLenght * mMapTemplate.LineOne;
        Grade_Two = AllLenght * mMapTemplate.LineTwo;
        Grade_Three = AllLenght * mMapTemplate.LineThree;

        // CurrentLength is the path length before segment i. It decides which grade bands fall
        // inside that segment.
        float CurrentLength = 0;
        Transform tran = mDrawParent.transform;
        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            RectTransform sign_hint_line;
            sign_hint_line = GameObject.Instantiate(mHintLine);
            sign_hint_line.transform.parent = mSignParent.transform;
            sign_hint_line.transform.localScale = Vector3.one;
            // The hint line sits at the segment's start in world space, rotated to the absolute
            // heading. Its basics child is sized to the segment length and holds the coloured
            // pieces.
            sign_hint_line.transform.position = mLis_LineData[i].StartSign.transform.position;
            sign_hint_line.transform.rotation = Quaternion.Euler(new Vector3(0, 0, mLis_LineData[i].InitAngle));
            sign_hint_line.name = "HintLine_" + i;
            sign_hint_line.gameObject.SetActive(true);
            mLis_LineData[i].SetNeeHideImage(sign_hint_line);

            RectTransform basics = WJUtils.FindComponent<RectTransform>(sign_hint_line.gameObject, "basics");
            basics.transform.localScale = Vector3.one;
            basics.anchoredPosition = Vector2.zero;
            basics.sizeDelta = new Vector2(mLis_LineData[i].Length, sign_hint_line.sizeDelta.y);
            basics.gameObject.SetActive(true);


            // The whole segment lies below Grade_One, so one common piece covers it.
            if (CurrentLength + mLis_LineData[i].Length < Grade_One)
            {// 0 等级
                RectTransform go = GameObject.Instantiate(mHintLine_Common, basics.transform);
                go.transform.localScale = Vector3.one;
                go.anchoredPosition = Vector2.zero;
                go.sizeDelta = new Vector2(mLis_LineData[i].Length, basics.sizeDelta.y);
                go.gameObject.SetActive(true);
                mLis_LineData[i].SetNeeHideImage(go);
            }
            else
            {
                // The segment contains Grade_One. It gets a common piece up to the threshold and a
                // one_class piece from there, cut at the segment end or at Grade_Two. Example: a
                // segment from 500 to 700 with thresholds 600/800 gets common 100 at x 0 and
                // one_class 100 at x 100.
                if (Grade_One >= CurrentLength && Grade_One <= CurrentLength + mLis_LineData[i].Length)//第一个分割点
                {
                    float llen1 = Grade_One - CurrentLength;
                    if (llen1 > 0)
                    {
                        RectTransform go = GameObject.Instantiate(mHintLine_Common, basics.transform);
                        go.transform.localScale = Vector3.one;
                        go.anchoredPosition = Vector2.zero;
                        go.sizeDelta = new Vector2(llen1, basics.sizeDelta.y);
                        go.gameObject.SetActive(true);
                        mLis_LineData[i].SetNeeHideImage(go);
                    }
                    float llen2 = Grade_Two - Grade_One;
                    if (llen2 > CurrentLength + mLis_LineData[i].Length - Grade_One)
                        llen2 = CurrentLength + mLis_LineData[i].Length - Grade_One;
                    RectTransform go2 = GameObject.Instantiate(mHintLine_One_Class, basics.transform);
                    go2.transform.localScale = Vector3.one;
                    go2.anchoredPosition = Vector2.zero + new Vector2(llen1, 0);
                    go2.sizeDelta = new Vector2(llen2, basics.sizeDelta.y);
                    go2.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(go2);
                }

                // The segment contains Grade_Two. The one_class lead-in is added only when
                // Grade_One lies before this segment, because otherwise the block above already
                // drew it. Example: a segment from 550 to 850 with thresholds 600/800/900 already
                // has common 50 and one_class 200, so only two_class of min(100, 50) = 50 is
                // added, at x 250.
                if (Grade_Two >= CurrentLength && Grade_Two <= CurrentLength + mLis_LineData[i].Length)//第二个分割点
                {
                    float llen1 = Grade_Two - CurrentLength;
                    if (llen1 > 0 && Grade_One < CurrentLength)
                    {
                        RectTransform go2 = GameObject.Instantiate(mHintLine_One_Class, basics.transform);
                        go2.transform.localScale = Vector3.one;
                        go2.anchoredPosition = Vector2.zero;
                        go2.sizeDelta = new Vector2(llen1, basics.sizeDelta.y);
                        go2.gameObject.SetActive(true);
                        mLis_LineData[i].SetNeeHideImage(go2);
                    }

                    float llen2 = Grade_Three - Grade_Two;
                    if (llen2 > CurrentLength + mLis_LineData[i].Length - Grade_Two)
                        llen2 = CurrentLength + mLis_LineData[i].Length - Grade_Two;
                    RectTransform go3 = GameObject.Instantiate(mHintLine_Tow_Class, basics.transform);
                    go3.transform.localScale = Vector3.one;
                    go3.anchoredPosition = Vector2.zero + new Vector2(llen1, 0);
                    go3.sizeDelta = new Vector2(llen2, basics.sizeDelta.y);
                    go3.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(go3);
                }

                // The segment contains Grade_Three, and it works like the block above. The
                // two_class lead-in appears only if Grade_Two came earlier, and the three_class
                // piece runs to the segment end, capped by the rest of the path.
                if (Grade_Three >= CurrentLength && Grade_Three <= CurrentLength + mLis_LineData[i].Length)//第三个分割点
                {
                    float rlen1 = Grade_Three - CurrentLength;
                    if (rlen1 > 0 && Grade_Two < CurrentLength)
                    {
                        RectTransform go2 = GameObject.Instantiate(mHintLine_Tow_Class, basics.transform);
                        go2.transform.localScale = Vector3.one;
                        go2.anchoredPosition = Vector2.zero;
                        go2.sizeDelta = new Vector2(rlen1, basics.sizeDelta.y);
                        go2.gameObject.SetActive(true);
                        mLis_LineData[i].SetNeeHideImage(go2);
                    }

                    float rlen2 = AllLenght - Grade_Three;
                    if (rlen2 > CurrentLength + mLis_LineData[i].Length - Grade_Three)
                        rlen2 = CurrentLength + mLis_LineData[i].Length - Grade_Three;
                    RectTransform go3 = GameObject.Instantiate(mHintLine_Three_Class, basics.transform);
                    go3.transform.localScale = Vector3.one;
                    go3.anchoredPosition = Vector2.zero + new Vector2(rlen1, 0);
                    go3.sizeDelta = new Vector2(rlen2, basics.sizeDelta.y);
                    go3.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(go3);
                }

                // A segment lying entirely inside one band gets a single piece of its full length
                // in that band's colour.
                if (CurrentLength >= Grade_One && CurrentLength + mLis_LineData[i].Length <= Grade_Two)//第一条直线
                {
                    RectTransform go2 = GameObject.Instantiate(mHintLine_One_Class, basics.transform);
                    go2.transform.localScale = Vector3.one;
                    go2.anchoredPosition = Vector2.zero;
                    go2.sizeDelta = new Vector2(mLis_LineData[i].Length, basics.sizeDelta.y);
                    go2.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(go2);
                }

                if (CurrentLength >= Grade_Two && CurrentLength + mLis_LineData[i].Length <= Grade_Three)//第二条直线
                {
                    RectTransform go2 = GameObject.Instantiate(mHintLine_Tow_Class, basics.transform);
                    go2.transform.localScale = Vector3.one;
                    go2.anchoredPosition = Vector2.zero;
                    go2.sizeDelta = new Vector2(mLis_LineData[i].Length, basics.sizeDelta.y);
                    go2.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(go2);
                }

                // Every segment starting at or after Grade_Three is fully three_class.
                if (CurrentLength >= Grade_Three)//第三条直线
                {
                    RectTransform go2 = GameObject.Instantiate(mHintLine_Three_Class, basics.transform);
                    go2.transform.localScale = Vector3.one;
                    go2.anchoredPosition = Vector2.zero;
                    go2.sizeDelta = new Vector2(mLis_LineData[i].Length, basics.sizeDelta.y);
                    go2.gameObject.SetActive(true);
                    mLis_LineData[i].SetNeeHideImage(go2);
                }

            }

            CurrentLength += mLis_LineData[i].Length;

            // The draw lines form a chain. Segment 0 sits at the first sign point, rotated 90
            // degrees. Each later line is created under the previous segment's line image at zero
            // local position and rotation, so moving or rotating one line carries all later lines
            // with it.
            RectTransform go_drawLine = GameObject.Instantiate(mDrawLine, tran);
            if (i == 0)
            {
                go_drawLine.transform.position = mLis_LineData[i].StartSign.transform.position;
                go_drawLine.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
            }
            else
            {
                go_drawLine.anchoredPosition3D = Vector3.zero;
                go_drawLine.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }

            go_drawLine.transform.localScale = Vector3.one;
            go_drawLine.name = i.ToString();
            // The line stays hidden until Update reaches this segment.
            go_drawLine.gameObject.SetActive(false);

            RectTransform imgLine = WJUtils.FindComponent<RectTransform>(go_drawLine.gameObject, "line");

            // The width starts at 0. Update grows it, and its final value is this segment's share
            // of DarwLength.
            imgLine.sizeDelta = new Vector2(0, imgLine.sizeDelta.y);
            tran = imgLine.transform;

            // Assigning through the properties also registers both objects for the fade in
            // HideAllDrawLine.
            mLis_LineData[i].DrawLinePoint = go_drawLine;
            mLis_LineData[i].ImgLine = imgLine;
        }
    }

    /// <summary>
    /// Applies the template's comma-separated start codes in order, so a later code can replace the
    /// tips button sprite and listeners set by an earlier one. Codes not listed are ignored.
    /// </summary>
    private void InitGameStartManage()
    {
        string[] mStarManages = mMapTemplate.GameStartManage.Split(',');
        for (int i = 0; i < mStarManages.Length; i++)
        {
            switch (mStarManages[i])
            {
                case "0":
                    break;
                case "1":
                    // After two or more failures in a row, the guide opens and the failure counter
                    // resets.
                    if (GameArchives.ContinuousFailureCount >= 2)
                    {
                        GameArchives.ContinuousFailureCount = 0;
                        OnClickGuide();
                    }
                    break;
                case "2":
                    // While the button is offered, tips cost one click. When IsShowTipsBtn is
                    // already false, tips are shown right away.
                    mBtn_Tips.GetComponent<Image>().sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "Btn_hint");
                    if (IsShowTipsBtn)
                        mBtn_Tips.onClick.AddListener(InitTips);
                    else
                        InitTips();
                    break;
                case "3":
                    // Audit builds get tips for free on click. Other builds route the click
                    // through OnClickTips to a reward video, and the button is clickable only
                    // while tips are still offered.
                    if (GameArchives.IsAuditPackage())
                    {
                        mBtn_Tips.GetComponent<Image>().sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "Btn_hint");
                        mBtn_Tips.onClick.AddListener(InitTips);
                    }
                    else
                    {
                        mBtn_Tips.GetComponent<Image>().sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "Btn_hint2");
                        mBtn_Tips.interactable = IsShowTipsBtn;
                        if (IsShowTipsBtn)
                        {
                            mBtn_Tips.onClick.RemoveAllListeners();
                            mBtn_Tips.onClick.AddListener(OnClickTips);
                        }
                        else
                        {
                            InitTips();
                        }
                    }
                    break;
                case "4":
                    // After more than one tips-related failure, the button bounces.
                    if (GameArchives.TipsContinuousFailureCount > 1)
                    {
                        mBtn_Tips.GetComponent<Animator>().Play("tipsjump");

                        // The finger animation appears only while the PlayerPrefs flag is at its
                        // default of 0, since InitTips sets it to -1. In that case the click gives
                        // tips for free.
                        bool is_fristTips = PlayerPrefs.GetInt("MapBuilder_mBtn_Tips", 0) == 0;
                        if (is_fristTips)
                        {
                            Animator fingerTween = WJUtils.FindComponent<Animator>(mBtn_Tips.gameObject, "fingerTween");
                            fingerTween.gameObject.SetActive(true);
                            fingerTween.Play("fingerclick");
                            mBtn_Tips.GetComponent<Image>().sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "Btn_hint");
                            IsFirstTips = true;
                            mBtn_Tips.onClick.RemoveAllListeners();
                            mBtn_Tips.onClick.AddListener(InitTips);
                        }
                    }
                    break;
            }
        }
    }

    private void InitPlaySound()
    {
        Common.PlaySoundEffect("SFX:start");
    }

    /// <summary>
    /// Shows the full-length tips line at the first sign point, rotated 90 degrees like the first
    /// draw line, and slows growth from 340 to 85 units per second. Setting IsShowTipsBtn false
    /// makes a retry open with tips already shown.
    /// </summary>
    private void InitTips()
    {
        mBtn_Tips.interactable = false;
        if (IsFirstTips)
        {
            mBtn_Tips.GetComponent<Animator>().Play("tipsend");

            Animator fingerTween = WJUtils.FindComponent<Animator>(mBtn_Tips.gameObject, "fingerTween");
            fingerTween.gameObject.SetActive(false);

            PlayerPrefs.SetInt("MapBuilder_mBtn_Tips", -1);
            PlayerPrefs.Save();
        }
        RectTransform sign_hint_line = Instantiate(mHintLine_Tips_Class);
        sign_hint_line.transform.parent = mSignParent.transform;
        sign_hint_line.transform.localScale = Vector3.one;
        sign_hint_line.transform.position = mLis_LineData[0].StartSign.transform.position;
        sign_hint_line.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
        sign_hint_line.name = "HintLine_Tips";
        sign_hint_line.sizeDelta = new Vector2(AllLenght, sign_hint_line.sizeDelta.y);
        sign_hint_line.gameObject.SetActive(true);
        IsShowTipsBtn = false;
        Speed = 85;
        GameArchives.TipsContinuousFailureCount = 0;
    }

    /// <summary>
    /// Locks the buttons for the rest of the attempt and closes any open guide panel before Update
    /// starts growing the line.
    /// </summary>
    private void OnTouchScreenBegin(PointerEventData t)
    {
        mBtn_Setting.interactable = false;
        mBtn_Tips.interactable = false;

        WJUtils.FindGameObjectByName(mBtn_Tips.gameObject, "fingerTween").SetActive(false);
        mBtn_Tips.GetComponent<Animator>().enabled = false;

        if (mGuidePanel != null)
        {
            PanelManager.ClosePanel(mGuidePanel, PanelManager.CloseType.MoveOutAndDestroy, 0.3f, Ease.InOutSine);
        }

        IsInputDown = true;
        // The pointer-up handler is subscribed only after a press, once however many presses come,
        // and both handlers are removed on release, so each screen takes only one draw attempt.
        mInputEvent.onPointerUp -= OnTouchScreenEnd;
        mInputEvent.onPointerUp += OnTouchScreenEnd;
        Common.PlaySoundEffect("SFX:extend");
    }

    /// <summary>
    /// Removing the pointer-down handler ends input for this panel, so a new attempt needs a new
    /// MapBuilder from retry or next.
    /// </summary>
    private void OnTouchScreenEnd(PointerEventData t)
    {
        Common.StopSoundEffect("SFX:extend");
        mInputEvent.onPointerDown -= OnTouchScreenBegin;
        mInputEvent.onPointerUp -= OnTouchScreenEnd;
        IsInputDown = false;
        EndTweenIndex = 0;

        // Adds every segment's drawn width. The last segment can exceed its own Length, so the
        // total can pass AllLenght. Example: on a 1000-unit path, releasing with the last segment
        // 8 over gives DarwLength 1008.
        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            DarwLength += mLis_LineData[i].ImgLine.sizeDelta.x;
        }
        // The fold tweens and the slider tween run side by side, and AnSliderPlan sizes its
        // duration to match the folding.
        StartCoroutine(PlayEndTweens());
        AnSliderPlan();
    }

    /// <summary>
    /// Measures drawn length as a fraction of the path on the slider, up to (AllLenght + 5) /
    /// AllLenght. For a 1000-unit path that is 1.005.
    /// </summary>
    private void SetStarPos()
    {
        slider = WJUtils.FindComponent<UGUISlider>(mPlanControl.gameObject, "S_Lenght");
        slider.Value = 0;
        slider.MaxValue = (AllLenght + 5 )/ AllLenght;

        RectTransform star = WJUtils.FindComponent<RectTransform>(gameObject, "StarControl");

        // Node x is fraction times width minus half the width, which places each threshold marker
        // relative to the centre of StarControl. Width 600 and fraction 0.6 give 60.
        RectTransform n0 = WJUtils.FindComponent<RectTransform>(mPlanControl.gameObject, "node_00");
        n0.anchoredPosition = new Vector2(mMapTemplate.LineOne * star.sizeDelta.x - star.sizeDelta.x / 2f,0);

        RectTransform n1 = WJUtils.FindComponent<RectTransform>(mPlanControl.gameObject, "node_01");
        n1.anchoredPosition = new Vector2(mMapTemplate.LineTwo * star.sizeDelta.x - star.sizeDelta.x / 2f, 0);

        RectTransform n2 = WJUtils.FindComponent<RectTransform>(mPlanControl.gameObject, "node_02");
        n2.anchoredPosition = new Vector2(mMapTemplate.LineThree * star.sizeDelta.x - star.sizeDelta.x / 2f, 0);
    }

    private void AnSliderPlan()
    { 
        float tweenDuration = 0;
        // Sums the fold times of reached segments that wait their turn: segment 0 and those with a
        // negative turn. Segments folding alongside a predecessor are left out, so the slider
        // finishes close to when folding does.
        for (int i = 0; i < mLis_LineData.Count; i++)
        {
            if (mLis_LineData[i].ImgLine.sizeDelta.x > 0)
            {
                if (!mLis_LineData[i].NeedPlayNow || i == 0)
                        tweenDuration += Mathf.Abs(mLis_LineData[i].DrawLinePoint.localEulerAngles.z - mLis_LineData[i].RotAngle) / 300;
            }
        }

        // The slider tweens from 0 to the drawn fraction, capped at MaxValue. For example, 920
        // drawn on a 1000-unit path gives 0.92.
        int star_count = 0;
        slider.Value = 0;
        // Each update pops at most one star, in order. The thresholds are LineOne, LineTwo and
        // LineThree, then the near-perfect mark (AllLenght - 5) / AllLenght, then overshoot.
        // star_count keeps each star from firing twice.
        DOTween.To(() => { return slider.Value; }, mLineTweenLength => {
            slider.Value = mLineTweenLength;
            if (slider.Value >= mMapTemplate.LineOne && star_count == 0)
            {
                mPlanControl.PopupStarCount(1);
                star_count++;
            }
            else if(slider.Value >= mMapTemplate.LineTwo && star_count == 1)
            {
                mPlanControl.PopupStarCount(2);
                star_count++;
            }
            else if (slider.Value >= mMapTemplate.LineThree && star_count == 2)
            {
                mPlanControl.PopupStarCount(3);
                star_count++;
            }
            else if (slider.Value >= (AllLenght - 5) / AllLenght && star_count == 3)
            {
                mPlanControl.PopupStarCount(4);
                star_count++;
            }
            else if (slider.Value > (AllLenght + 5) / AllLenght && star_count == 4)
            {
                mPlanControl.PopupStarCount(5);
                star_count++;
            }
        }
        , DarwLength/ AllLenght > slider.MaxValue ? slider.MaxValue : DarwLength / AllLenght, tweenDuration).SetEase(Ease.Linear).SetId(slider)
        .OnComplete(()=> {
            Debug.LogError(star_count);
            // Within the overshoot allowance, the final star count is passed on. Beyond it, star 5
            // is shown and the bar switches from color_01 to color_02.
            if (DarwLength / AllLenght <= (AllLenght + 5) / AllLenght)
            {
                mPlanControl.PopupStarEnd(star_count);
            }
            else
            {
                mPlanControl.PopupStarCount(5);
                WJUtils.FindComponent<RectTransform>(slider.gameObject, "color_01").gameObject.SetActive(false);
                WJUtils.FindComponent<RectTransform>(slider.gameObject, "color_02").gameObject.SetActive(true);
            }
        });
    }

    #region Result
    /// <summary>
    /// Uses a reward video for tips when one is ready. Otherwise it shows a notice, and both paths
    /// are tracked for analytics.
    /// </summary>
    private void OnClickTips()
    {
        if (WJUtils.IsGetFreeRewardVideoReady(false, string.Empty))
        {
            WJUtils.OnGetFreeRewardVideoClose += OnGetFreeRewardVideoClose;
            WJUtils.PlayGetFreeRewardVideo("getTips", true);
            MT.TrackADS(4, 4, MT.ADS_FAILED.None);
        }
        else
        {
            PopupTipsPanel.PopupTips(Common.GetString("@1052"));
            MT.TrackADS(3, 4, MT.ADS_FAILED.NotReady);
        }
    }

    /// <summary>
    /// Unsubscribes first so a later video close does not reach this panel. Tips are granted only
    /// when the lock key reports unlocked; otherwise a user cancel is tracked.
    /// </summary>
    private void OnGetFreeRewardVideoClose(string getFreeLockKey, int rewarded)
    {
        WJUtils.OnGetFreeRewardVideoClose -= OnGetFreeRewardVideoClose;
        if (WJUtils.IsGetFreeUnlocked(getFreeLockKey))
        {
            GameArchives.SaveReceiveAwardTips(mMapTemplate, 1, 1);
            InitTips();
            GameArchives.UseReceiveAwardTips(mMapTemplate);
        }
        else
        {
            MT.TrackADS(3, 4, MT.ADS_FAILED.UserCancel);
        }
    }

    /// <summary>
    /// Fades the setting button out while the settings panel is open. The panel's set-button event
    /// fades it back in, and its back and guide events reuse this class's handlers.
    /// </summary>
    private void OnClickSettingBtn()
    {
        CanvasGroup cg = this.mBtn_Setting.GetComponent<CanvasGroup>();
        DOTween.To(() => { return cg.alpha; }, a => { cg.alpha = a; }, 0, 0.3f);
        PanelManager.Create<SettingPanel>("SettingPanel", GameObject.Find("Canvas"), (panel) =>
        {
            GameArchives.IAPNoAdsFrom = 1;
            panel.Event_ClickBack += OnClickBack;
            panel.Event_ClickGuide += OnClickGuide;
            panel.Event_ClickSetBtn += () =>
            {
                CanvasGroup cga = this.mBtn_Setting.GetComponent<CanvasGroup>();
                DOTween.To(() => { return cga.alpha; }, a => { cga.alpha = a; }, 1, 0.3f);
            };
        }, PanelManager.CloseType.FadeIn, 0.3f, Ease.InOutSine, null);
    }

    /// <summary>
    /// Detaches input from this panel and opens a new MapBuilder for the same map. Passing isTips
    /// as false makes the new panel show tips immediately.
    /// </summary>
    private void OnClickResultRetry(bool isTips)
    {

        mInputEvent.onPointerDown -= OnTouchScreenBegin;
        mInputEvent.onPointerUp -= OnTouchScreenEnd;
        PanelManager.Create<MapBuilder>("MapBuilder", GameObject.Find("Canvas"), (render)=> {
            render.mClassifyTemplate = this.mClassifyTemplate;
            render.mMapTemplate = this.mMapTemplate;
            render.IsShowTipsBtn = isTips;
            GameArchives.NowMapTemplate = mMapTemplate;

        }, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
        // Retry analytics encode the previous grade as 3 to 7; a retry with no grade sends 0.
        int lv = 0;
        if (EndGarde == 0)
            lv = 3;
        else if (EndGarde == 1)
            lv = 4;
        else if (EndGarde == 2)
            lv = 5;
        else if (EndGarde == 3)
            lv = 6;
        else if (EndGarde == 4)
            lv = 7;
        MT.Track("levelStart", lv);
    }

    /// <summary>
    /// Opens the next map, or the map list at this map's key when there is no next map.
    /// </summary>
    private void OnClickResultNext()
    {
        mInputEvent.onPointerDown -= OnTouchScreenBegin;
        mInputEvent.onPointerUp -= OnTouchScreenEnd;
        MapTemplate nexttemp = GameArchives.GetNextMapTemp(mMapTemplate);
        if(nexttemp != null && !nexttemp.IsNull)
        {
            // On the domestic ad channel with no network, maps whose key is above 1010 are blocked
            // with a popup, and the panel stays open.
            if(GameArchives.IsDomesticAdChannel() && Application.internetReachability == NetworkReachability.NotReachable && Convert.ToInt32(nexttemp.key)>1010)
            {
                PopupTipsPanel.PopupTips("请连接网络以开放关卡");
            }
            else
            {
                PanelManager.Create<MapBuilder>("MapBuilder", GameObject.Find("Canvas"), (render) => {
                    render.mMapTemplate = nexttemp;
                    GameArchives.NowMapTemplate = nexttemp;
                }, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
                MT.Track("levelStart", 2);
            }
        }
        else 
        {
            PanelManager.Create<MapListPanel>("MapListPanel", GameObject.Find("Canvas"), (panel) => {
                panel.NowKey = mMapTemplate.key;
            }, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
        }
    }

    /// <summary>
    /// Replaces any open guide panel with a new one using template 1001 and runs Procedure_A once
    /// it opens. mGuidePanel is kept so the first press can close it.
    /// </summary>
    private void OnClickGuide()
    {
        if (mGuidePanel != null)
        {
            PanelManager.ClosePanelBlocksRaycasts();
            PanelManager.ClosePanel(mGuidePanel, PanelManager.CloseType.MoveOutAndDestroy, 0.3f, Ease.InOutSine);
            mGuidePanel = null;
        }
        mGuidePanel = PanelManager.Create<GuidePanel>("GuidePanel", GameObject.Find("Canvas"), (render) =>
        {
            render.mMapTemplate = MapTemplate.Tem("1001");
        }, PanelManager.CloseType.FadeIn, 0.6f, Ease.InOutSine, (render) =>
        {
            render.Procedure_A();
        });
    }

    /// <summary>
    /// Leaving before a grade exists saves grade -1 and reports levelEnd with result 5. A finished
    /// level was already saved by DrawEndGrade.
    /// </summary>
    protected virtual void OnClickBack()
    {
        if(EndGarde<0)
        {
            GameArchives.SaveGarde(mMapTemplate,EndGarde,string.Empty);
            InitSendMT();
        }
        GameArchives.NowMapTemplate = null;
        PanelManager.Create<MapListPanel>("MapListPanel", GameObject.Find("Canvas"), (panel) => {
            panel.NowKey = mMapTemplate.key;
        }, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }

    /// <summary>
    /// Opens the map list using this panel's classify template instead of positioning it at a map
    /// key.
    /// </summary>
    private void OnClickSettingBack()
    {
        PanelManager.Create<MapListPanel>("MapListPanel", GameObject.Find("Canvas"), (panel) =>
        {
            panel.mClassifyTemplate = this.mClassifyTemplate;
        }, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }
    /// <summary>
    /// 画最后显示结果
    /// </summary>
    private void DrawEndGrade()
    {
        // Grades DarwLength into bands. For a 1000-unit path with thresholds 600/800/900: under
        // 600 or over 1005 gives 0, [600, 800) gives 1, [800, 900) gives 2, [900, 995) gives 3 and
        // [995, 1005) gives 4. Grades 3 and 4 share the icon, the three-star marker and the
        // firework.
        if (DarwLength < Grade_One || DarwLength > AllLenght + 5)
        {
            EndGarde = 0;
            mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconZero);
        }
        else if (DarwLength >= Grade_One && DarwLength < Grade_Two)
        {
            EndGarde = 1;
            mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconOne);
        }
        else if (DarwLength >= Grade_Two && DarwLength < Grade_Three)
        {
            EndGarde = 2;
            mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconTwo);
        }
        else if (DarwLength < AllLenght - 5 && DarwLength >= Grade_Three)
        {
            EndGarde = 3;
            mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconThree);
            mTherrStar.gameObject.SetActive(true);

            GameObject go = WJUtils.InstantiatePrefab("Particles/StageFirework/StageFirework", mEffectParent.gameObject);
            ParticleSystem ps = go.GetComponent<ParticleSystem>();
            ps.Play();
        }
        else if (DarwLength < AllLenght + 5 && DarwLength >= AllLenght - 5)
        {
            EndGarde = 4;
            mMapIcon.texture = Common_Locality.GetTexture(mMapTemplate.GardeIconNamePrefix + mMapTemplate.GardeIconThree);
            mTherrStar.gameObject.SetActive(true);

            GameObject go = WJUtils.InstantiatePrefab("Particles/StageFirework/StageFirework", mEffectParent.gameObject);
            ParticleSystem ps = go.GetComponent<ParticleSystem>();
            ps.Play();
        }

        // remark01 marks a loss and remark02 marks any win.
        sp_remark01.gameObject.SetActive(EndGarde == 0);
        sp_remark02.gameObject.SetActive(EndGarde > 0);

        if (EndGarde > 0)
        {
            Common.PlaySoundEffect("SFX:win");
        }
        else
        {
            Common.PlaySoundEffect("SFX:lose");
        }

        // The icon starts transparent and fades in over 0.5 s while the draw lines and hint pieces
        // fade out over the same time. The remark and the game-over animation start only when the
        // fade completes.
        CanvasRenderer cren = mMapIcon.canvasRenderer;
        cren.SetAlpha(0);
        mMapIcon.gameObject.SetActive(true);

        for(int i=0;i<mLis_LineData.Count;i++)
        {
            mLis_LineData[i].HideAllDrawLine();
            mLis_LineData[i].HideAllMapLine();
        }

        // The grade is saved before any animation runs, so leaving mid-animation keeps it.
        GameArchives.SaveGarde(mMapTemplate,EndGarde,string.Empty);

        DOTween.To(() => { return cren.GetAlpha(); }, a => { cren.SetAlpha(a); }, 1, 0.5f)
            .OnComplete(() => {

                PopupRemark(EndGarde);
                Settlement(EndGarde);

            });
    }

    private void PopupRemark(int garde)
    {
        // A loss caused by overshoot gets its own fixed string. Other results get a random remark
        // among templates whose Star equals the grade. The int form of Random.Range excludes its
        // upper bound, so the index stays inside the list.
        if (garde == 0 && DarwLength > AllLenght + 5)
        {
            mlb_remark.text = StringsTemplate.Tem("@1019").text;
        }
        else
        {
            List<RemarkTemplate> gardetemps = RemarkTemplate.Lis();
            List<RemarkTemplate> _tem = gardetemps.FindAll((RemarkTemplate rend) => {
                return rend.Star == garde;
            });
            mlb_remark.text = StringsTemplate.Tem(_tem[UnityEngine.Random.Range(0, _tem.Count)].StringTempKey).text;
        }
    }
    /// <summary>
    /// 成功失败动画
    /// </summary>
    /// <param name="garde"></param>
    private void Settlement(int garde)
    {
        // Plays perfect for grade 4, victory for grades 1 to 3 and defeated for 0. The clips'
        // animation events then call the handlers set in InitEvent.
        WJUtils.FindGameObjectByName(mAn_GameOveTween.gameObject, "WhitePanel").SetActive(true);
        WJUtils.FindComponent<Image>(gameObject, "sp_perfect").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1046"));
        WJUtils.FindComponent<Image>(gameObject, "sp_victory").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1045"));
        WJUtils.FindComponent<Image>(gameObject, "sp_defeated").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1044"));
        mAn_GameOveTween.gameObject.SetActive(true);
        if (garde > 0)
        {
            if (garde == 4)
            {
                mAn_GameOveTween.Play("perfect");
            }
            else
            {
                mAn_GameOveTween.Play("victory");
            }
        }
        else
        {
            mAn_GameOveTween.Play("defeated");
        }
    }

    /// <summary>
    /// Game-over code 3 in the template allows an interstitial before the result; other codes are
    /// ignored here.
    /// </summary>
    private void PopupGameResult()
    {
        bool needads = false;
        string[] mStarManages = mMapTemplate.GameOverManage.Split(',');
        for (int i = 0; i < mStarManages.Length; i++)
        {
            switch (mStarManages[i])
            {
                case "3":
                    needads = true;
                    break;
            }
        }
        PlayChartBoost(needads);
    }


    /// <summary>
    /// On an unlocked reward, this retries with IsShowTipsBtn false, so the new panel starts with
    /// tips shown.
    /// </summary>
    private void TipsRewardVideoAndGameAgin(string getFreeLockKey, int rewarded)
    {
        WJUtils.OnGetFreeRewardVideoClose -= TipsRewardVideoAndGameAgin;
        if (WJUtils.IsGetFreeUnlocked(getFreeLockKey))
        {
            GameArchives.SaveReceiveAwardTips(mMapTemplate, 1, 3);
            IsShowTipsBtn = false;
            OnClickResultRetry(IsShowTipsBtn);
            GameArchives.UseReceiveAwardTips(mMapTemplate);
        }
        else
        {
            MT.TrackADS(MT.ADS_ACTION.show, MT.ADS_LOC.Lev_WINCrownPlus, MT.ADS_FAILED.UserCancel);
        }
    }



    /// <summary>
    /// Shows the result directly when ads are removed or in audit builds. Otherwise an interstitial
    /// is tried only when one is ready, the level asks for it and more than 45 seconds have passed
    /// since the last one. GameResult then runs on interstitial stop, or after 5 s through
    /// NoChartBoost if the ad never starts.
    /// </summary>
    private void PlayChartBoost(bool needAds)
    {
        if (Common.IsAdsRemoved() || GameArchives.IsAuditPackage())
        {
            GameResult();
            return;
        }
        if (WJUtils.IsInterstitialReady() && (DateTime.Now - GameArchives.s_last_show_ads_time).TotalSeconds > 45 && needAds)
        {
            GameArchives.s_last_show_ads_time = DateTime.Now;
            Common.ShowChartBoost(true, true);
            Invoke("NoChartBoost", 5);
            WJUtils.onInterstitialStart += OnChartBoostStart;
            WJUtils.onInterstitialStop += GameResult;
        }
        else
        {
            // Slip is reported when an ad was ready but skipped for the cooldown or because the
            // level did not ask for one.
            MT.TrackADS(3, 1, WJUtils.IsInterstitialReady() ? MT.ADS_FAILED.Slip : MT.ADS_FAILED.NotReady);
            GameResult();
        }

    }

    /// <summary>
    /// Once the ad starts, the 5-second fallback is cancelled, leaving interstitial stop as the way
    /// to the result.
    /// </summary>
    private void OnChartBoostStart()
    {
        if (IsInvoking("NoChartBoost")) CancelInvoke("NoChartBoost");
        WJUtils.onInterstitialStart -= OnChartBoostStart;
    }

    /// <summary>
    /// Runs as the fallback when no ad started within 5 s. It detaches both ad handlers and shows
    /// the result.
    /// </summary>
    private void NoChartBoost()
    {
        WJUtils.onInterstitialStart -= OnChartBoostStart;
        WJUtils.onInterstitialStop -= GameResult;
        MT.TrackADS(3, 1, MT.ADS_FAILED.NotReady);
        GameResult();
    }


    /// <summary>
    /// Runs directly from PlayChartBoost, on interstitial stop, or from NoChartBoost. It hides the
    /// top buttons, reports the level end, then opens a result panel or retries.
    /// </summary>
    protected virtual void GameResult()
    {
        // Unsubscribing here and cancelling the fallback keep a later interstitial stop or the
        // timer from showing this result a second time.
        WJUtils.onInterstitialStop -= GameResult;
        CancelInvoke("NoChartBoost");
        RectTransform Setting = mBtn_Setting.transform as RectTransform;
        // Slides the setting and tips buttons to y 300 over 0.3 s.
        DOTween.To(() => { return Setting.anchoredPosition.y; }, a => { Setting.anchoredPosition = new Vector2(Setting.anchoredPosition.x, a); }, 300, 0.3f).SetId(mBtn_Setting);
        RectTransform Tips = mBtn_Tips.transform as RectTransform;
        DOTween.To(() => { return Tips.anchoredPosition.y; }, a => { Tips.anchoredPosition = new Vector2(Tips.anchoredPosition.x, a); }, 300, 0.3f).SetId(Tips);

        InitSendMT();
        if (EndGarde > 0)
        {
            FacebookEventHelper.LogCustomEvent("fb_mobile_level_achieved", "fb_level", mMapTemplate.MapIndex.ToString());
        }

        bool canGetVideo = WJUtils.IsGetFreeRewardVideoReady(false, string.Empty);
        // GameResult2 is used only for a non-perfect win (grades 1 to 3) when all of these hold:
        // tips are unused, a reward video is ready, ads are on, the build is not an audit build
        // and the stored grade for this map is not 4. Other wins use GameResult, and a loss
        // retries at once.
        if (canGetVideo && !GameArchives.IsAuditPackage() && !Common.IsAdsRemoved() &&
            EndGarde > 0 && EndGarde < 4 && IsShowTipsBtn && GameArchives.GetMapDataCollect(mMapTemplate.key, mMapTemplate.Sequence).Garde != 4)
        {
            PanelManager.Create<GameResult>("GameResult2", GameObject.Find("Canvas"), (render) =>
            {
                render.mMapTemplate = mMapTemplate;
                render.mGarde = EndGarde;
                render.IsShowTipsBtn = IsShowTipsBtn;
                render.Event_ResultRetry = OnClickResultRetry;
                render.Event_ResultNext = OnClickResultNext;
                render.Event_Back = OnClickBack;

            }, PanelManager.CloseType.FadeIn, 0.3f, Ease.InOutSine);
        }
        else if (EndGarde > 0)
            PanelManager.Create<GameResult>("GameResult", GameObject.Find("Canvas"), (render) =>
            {
                render.mMapTemplate = mMapTemplate;
                render.mGarde = EndGarde;
                render.IsShowTipsBtn = IsShowTipsBtn;
                render.Event_ResultRetry = OnClickResultRetry;
                render.Event_ResultNext = OnClickResultNext;
                render.Event_Back = OnClickBack;
            }, PanelManager.CloseType.FadeIn, 0.3f, Ease.InOutSine);
        else
            OnClickResultRetry(IsShowTipsBtn);
    }

    /// <summary>
    /// Called from the defeat animation, this hides the path, icon, star marker and slider.
    /// VictoryCloseSign does the same for the victory animation.
    /// </summary>
    private void DefeatedCloseSign()
    {
        mSignParent.gameObject.SetActive(false);
        mMapIcon.gameObject.SetActive(false);
        mTherrStar.gameObject.SetActive(false);
        mStarControl.gameObject.SetActive(false);
    }

    private void VictoryCloseSign()
    {
        mSignParent.gameObject.SetActive(false);
        mMapIcon.gameObject.SetActive(false);
        mTherrStar.gameObject.SetActive(false);
        mStarControl.gameObject.SetActive(false);
    }

    #endregion

    #region Tools
    /// <summary>
    /// Returns the signed turn at b, from direction a→b to direction b→c, between -180 and 180
    /// degrees. Positive means counterclockwise and negative means clockwise. Example: a→b along +x
    /// and b→c along +y gives v = (0,-1,0), dot -1 and angle +90.
    /// </summary>
    public float GetAngle(Vector3 a, Vector3 b, Vector3 c)
    {
        Vector3 aa = b - a;
        Vector3 bb = c - b;
        //方向  
        Debug.DrawLine(b, b + aa.normalized * 5, Color.green);
        Debug.DrawLine(b, b + bb.normalized * 5, Color.red);

        // v is a→b rotated 90 degrees clockwise. A positive dot product with b→c means the path
        // bends clockwise, so the angle is negated.
        Vector3 v = MapBuilder.GetVerticalDir(b, a);
        float dotVal = Vector3.Dot(v, bb);

        float angle = Vector3.Angle(aa, bb);
        // 这一块非常的重要，区分左右  
        if (dotVal > 0)
        {
            angle = -angle;
        }
        return angle;
    }

    /// <summary>
    /// 获取某一个向量的垂直向右向量，这里这里的垂直向右向量指的是默认从 b ---> a 视角下的向量的垂直向量  
    /// 也就是一般情况下的 垂直向下向量  
    /// </summary>  
    /// <returns>The vertical dir.</returns>  
    /// <param name="a">起点位置</param>  
    /// <param name="b">终点位置</param>  
    public static Vector3 GetVerticalDir(Vector3 a, Vector3 b)
    {
        // 1. 当前的向量  
        Vector3 seg = a - b;
        // Rotates a−b by -90 degrees about z, which is clockwise in the x-y plane: (1,0,0) becomes
        // (0,-1,0). A zero vector normalizes to zero, so the result is zero.
        Vector3 ret = Quaternion.Euler(0, 0, -90) * (seg.normalized);
        return ret;
    }

    #endregion

    /// <summary>
    /// Represents one path segment: its two sign points, length, fold angle, draw-line objects and
    /// the Graphics to fade at the end.
    /// </summary>
    private class LineData
    {
        public RectTransform sDrawLinePoint;
        /// <summary>
        /// Each assignment registers the object for HideAllDrawLine, so assigning twice adds it
        /// twice.
        /// </summary>
        public RectTransform DrawLinePoint
        {
            get { return sDrawLinePoint; }
            set
            {
                sDrawLinePoint = value;
                SetNeeHideDrawLine(sDrawLinePoint);
            }
        }
        public RectTransform sImgLine;
        public RectTransform ImgLine
        {
            get { return sImgLine; }
            set
            {
                sImgLine = value;
                SetNeeHideDrawLine(sImgLine);
            }
        }
        public RectTransform StartSign;
        public RectTransform EndSign;
        public bool NeedPlayNow = false;

        public float RotAngle;
        public float InitAngle;
        public float Length;

        private List<Graphic> NeedHideImage = new List<Graphic>();
        private List<Graphic> NeedHideDrawLine = new List<Graphic>();

        public float StartLength;

        public float EndLength;

        /// <summary>
        /// A non-negative turn (counterclockwise or straight) marks the segment to fold together
        /// with the one before it in PlayEndTweens. A negative turn waits for that one to finish.
        /// </summary>
        public void SetRotAngle(float rotangle)
        {
            RotAngle = rotangle;
            NeedPlayNow = RotAngle >= 0;
        }

        public void SetSingPoint(RectTransform start, RectTransform end)
        {
            StartSign = start;
            EndSign = end;
            // Length uses anchored positions, the same units as the line widths and all the grade
            // thresholds.
            Length = Vector3.Distance(StartSign.anchoredPosition, EndSign.anchoredPosition);
        }

        /// <summary>
        /// Objects without a Graphic are skipped, so a plain RectTransform adds nothing to the fade
        /// list.
        /// </summary>
        public void SetNeeHideImage(Transform tran)
        {
            Graphic ing = tran.GetComponent<Graphic>();
            if (ing != null)
                NeedHideImage.Add(ing);
        }

        public void HideAllMapLine()
        {
            for (int i = 0; i < NeedHideImage.Count; i++)
            {
                // Fades to transparent over 0.5 s, ignoring the time scale.
                NeedHideImage[i].CrossFadeAlpha(0, 0.5f, true);
            }
        }

        private void SetNeeHideDrawLine(RectTransform rect)
        {
            Graphic ing = rect.GetComponent<Graphic>();
            if (ing != null)
                NeedHideDrawLine.Add(ing);
        }

        public void HideAllDrawLine()
        {
            for (int i = 0; i < NeedHideDrawLine.Count; i++)
            {
                NeedHideDrawLine[i].CrossFadeAlpha(0, 0.5f, true);
            }
        }
    }
}
