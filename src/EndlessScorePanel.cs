/*
 * Keeps the score, combo and timing state of an endless run in static fields, so other panels read
 * and change it through static members. Each judged hit goes to AddEndlessScore, which grows a
 * pending amount and doubles it during a combo. AddEndlessDoubleScore then either commits that
 * amount at once or plays the combo animation, whose DoubleScore event commits it later.
 * Committing through the EndlessScore setter updates the score display and, once the count-up
 * ends, fires any queued callbacks. StartEndlessGame creates and resets the panel, IsPopupContinue
 * snapshots the run, and OverEndlessGame reports the run and removes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class EndlessScorePanel : EffectWidget
{
    #region 介面填充
    /// <summary>
    /// Shared score display; while it is null the EndlessScore setter stores nothing at all.
    /// </summary>
    static ScoreJumpy mScoreJumpy;
    static Animator LabelAnimator = null;
    static int sMaxDoubleHitCount;
    static DateTime sEndlessStartTime;
    static bool sIsPopupContinue;
    static int sDoubleHit;
    static int sEndlessScore;
    /// <summary>
    /// Set the first time a run passes the high score, so the confetti plays once per run; it is
    /// reset only when the panel is created.
    /// </summary>
    static bool isplayEffect;
    /// <summary>
    /// Callbacks queued by AddEndlessDoubleScore during a combo, run and then cleared by
    /// EndAddDoubleScore.
    /// </summary>
    private static ED_Void OnAddEndlessDoubleScore;
    /// <summary>
    /// Points earned but not yet added to EndlessScore; zeroed each time they are committed.
    /// </summary>
    private static int addtweenscore = 0;
    public static EndlessScorePanel sEndlessScorePanel;


    protected override void SuperOnStart()
    {
        LabelAnimator = WJUtils.FindComponent<Animator>(gameObject, "combo");

        // The combo animation calls DoubleScore through this event, and that call is what commits
        // a doubled amount.
        UGUIAnimationEvent mUGUIAnimationEventDouble = WJUtils.FindComponent<UGUIAnimationEvent>(gameObject, "combo");
        mUGUIAnimationEventDouble.SetCallBackEvent("DoubleScore", DoubleScore);

        mScoreJumpy = WJUtils.FindComponent<ScoreJumpy>(gameObject, "score");
        // The score is zeroed only after mScoreJumpy is found, because the setter does nothing
        // without it.
        EndlessScore = 0;
        mScoreJumpy.ResultValue = EndlessScore;
    }


    public static int BeforeScore { get; set; }

    public static int BeforePassLevel { get; set; }

    public static double BeforeTime { get; set; }

    public static int UltimatelyPassLevel { get; set; }

    public static double UltimatelyTime { get { return (DateTime.Now - sEndlessStartTime).TotalSeconds; } }

    public static int PerfectCount { get; set; }

    public static int MaxDoubleHitCount
    {
        get
        {
            return sMaxDoubleHitCount;
        }
        set
        {
            // Only raises the stored best combo; a lower value is ignored.
            if (sMaxDoubleHitCount < value)
                sMaxDoubleHitCount = value;
        }
    }

    public static bool IsPopupContinue
    {
        get
        {
            return sIsPopupContinue;
        }
        set
        {
            // Any assignment, even of the current value, snapshots score, level and elapsed
            // seconds into the Before values.
            sIsPopupContinue = value;

            BeforeScore = sEndlessScore;
            BeforePassLevel = UltimatelyPassLevel;
            BeforeTime = (DateTime.Now - sEndlessStartTime).TotalSeconds;
        }
    }

    public static int EndlessScore
    {
        get
        {
            return sEndlessScore;
        }
        private set
        {
            // With no display, the stored score is left unchanged too.
            if (mScoreJumpy == null) return;
            mScoreJumpy.ResultValue = value;
            // The handler is removed before it is added, so the end callback fires once.
            mScoreJumpy.AddEndCallback -= EndAddDoubleScore;
            mScoreJumpy.AddEndCallback += EndAddDoubleScore;
            sEndlessScore = value;
            // Beating the saved high score plays confetti on both sides and raises the hitscore
            // label to 80 units above the score, then sends it off after 1.5 s.
            if (sEndlessScore > GameArchives.EndlessHigScore && isplayEffect == false)
            {
                isplayEffect = true;
                ParticleSystem confettiLeft = WJUtils.FindComponent<ParticleSystem>(sEndlessScorePanel.gameObject, "confettiLeft");
                ParticleSystem confettiRight = WJUtils.FindComponent<ParticleSystem>(sEndlessScorePanel.gameObject, "confettiRight");

                confettiLeft.Play();
                confettiRight.Play();

                GameObject hitscore = WJUtils.FindGameObjectByNameInAllChildren(sEndlessScorePanel.gameObject, "hitscore");
                hitscore.SetActive(true);
                hitscore.transform.DOLocalMoveY(mScoreJumpy.transform.localPosition.y + 80, 1f).OnComplete(() => 
                {
                    hitscore.transform.DOLocalMoveY(2000, 1f).SetDelay(1.5f);
                });
            }
        }
    }

    /// <summary>
    /// Grades 1 to 4 add 1, 3, 6 or 10 to the pending amount. Grades 3 and 4 extend the combo, and
    /// any other grade breaks it. From the second combo hit on, the pending amount is doubled.
    /// Example with nothing pending: grade 3 gives 6 and combo 1; a following grade 4 gives 10,
    /// combo 2, best combo 1, and returns 20.
    /// </summary>
    public static int AddEndlessScore(int garde)
    {
        if (garde == 0)
        {
        }
        else if (garde == 1)//有点
        {
            addtweenscore += 1;
        }
        else if (garde == 2)//还行
        {
            addtweenscore += 3;
        }
        else if (garde == 3)//很完美
        {
            addtweenscore += 6;

        }
        else if (garde == 4)//特完美
        {
            PerfectCount++;

            addtweenscore += 10;

        }
        if (garde == 3 || garde == 4)
        {
            ++sDoubleHit;
        }
        else
        {
            sDoubleHit = 0;
        }
        if (sDoubleHit >= 2)
        {
            MaxDoubleHitCount = sDoubleHit - 1;

            addtweenscore += addtweenscore;
        }

        return addtweenscore;
    }

    /// <summary>
    /// Returns true when the combo is 2 or more: the combo animation plays, and the callback waits
    /// for the score count-up to end. Otherwise the pending points are committed now, and the
    /// callback is neither stored nor called.
    /// </summary>
    public static bool AddEndlessDoubleScore(ED_Void callback)
    {
        if (sDoubleHit >= 2)
        {
            LabelAnimator.Play("combomovein");
            OnAddEndlessDoubleScore += callback;
        }
        else
        {
            EndlessScore += addtweenscore;
            addtweenscore = 0;
        }

        return sDoubleHit >= 2;
    }

    static void DoubleScore()
    {
        EndlessScore += addtweenscore;
        addtweenscore = 0;
    }

    static void EndAddDoubleScore()
    {
        // Runs the queued callbacks once, then clears them so the next count-up does not repeat
        // them.
        if (OnAddEndlessDoubleScore != null)
        {
            OnAddEndlessDoubleScore();
            OnAddEndlessDoubleScore = null;
        }
    }

    public static void StartEndlessGame(bool isResurgence = false)
    {
        // The reset block runs only when no panel exists. A resurgence keeps the score, a fresh
        // start zeroes it, and both fade the panel in.
        if (sEndlessScorePanel == null)
        {
            sEndlessScorePanel = Common.InstantiateDump("UI/Prefab/EndlessScorePanel", GameObject.Find("Canvas")).AddComponent<EndlessScorePanel>();

            sEndlessStartTime = DateTime.Now;
            UltimatelyPassLevel = 0;
            BeforeScore = 0;
            BeforeTime = 0;
            EndlessScore = 0;
            sMaxDoubleHitCount = 0;
            PerfectCount = 0;
            BeforePassLevel = 0; isplayEffect = false;

            sIsPopupContinue = false;
            sDoubleHit = 0;
            ++GameArchives.AllEndlessCount;

            MT.Track("endlessStart");
        }

        if (!isResurgence)
        {          
            EndlessScore = 0;
           
            sEndlessScorePanel.FadeIn(0.3f, Ease.InOutSine, 0.3f);
            
        }
        else
        {
            sEndlessScorePanel.FadeIn(0.3f, Ease.InOutSine, 0.3f);
        }
    }

    public static void OverEndlessGame(bool isOver = false)
    {
        // With isOver false the panel only fades out. With isOver true the run is snapshotted if
        // no continue popup did so. It then reports the best score, the Before values, final
        // score, time, best combo, perfect count and levels as "start;gained", and destroys the
        // panel.
        if (!isOver)
        {
            sEndlessScorePanel.FadeOut(0.3f);
        }
        else
        {
            if (!IsPopupContinue)
            {
                IsPopupContinue = IsPopupContinue;
            }
            MT.Track("endlessEnd", (sEndlessScore > GameArchives.EndlessHigScore ? sEndlessScore : GameArchives.EndlessHigScore), BeforeScore, BeforeTime, EndlessScore, UltimatelyTime, MaxDoubleHitCount, PerfectCount, BeforePassLevel + ";" + (UltimatelyPassLevel - BeforePassLevel));

            sEndlessScorePanel.MoveOutAndDestroy();
        }
    }
    #endregion
}
