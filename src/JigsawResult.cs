/*
 * Shows the end screen of a jigsaw map: it lays out the pieces the player earned, decides win or
 * loss by comparing that count with the map's piece count, and offers back, retry, next, finish
 * and share actions. SuperOnStart runs InitUI, InitEvent, InitInfo and InitPostion in that order.
 * The later steps read the components that InitUI finds. A cross-promo view is sized from the
 * CrossPos rect and requested on start and again after sharing. The Animator drives the confetti
 * and sounds through named animation events.
 */
using System;
using System.IO;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class JigsawResult : EffectWidget
{
    /// <summary>
    /// Number of pieces earned. The first mAllGarde keys of the map get a picture and the rest show
    /// a question mark. A value equal to ModuleMapCount counts as a win.
    /// </summary>
    public int mAllGarde;

    /// <summary>
    /// Template of the finished map. InitUI and InitInfo read it, and ClickRetry hands it back to
    /// JigsawController.
    /// </summary>
    public JigaswTemplate mJigaswTemplate;

    private bool isWin;

    private RectTransform mSp_Log;
    private RectTransform mCarPanel;
    private RectTransform mSp_Effect;
    private Animator mAnimator;
    private TweenScale mSc_Tween;

    private ParticleSystem confettiLeft;
    private ParticleSystem confettiRight;


    private Image mSp_question;
    private RectTransform mSp_Crown;
    
    private RectTransform mBtnPanel;
    private RectTransform mMoveTager;
    
    
    private Button mBtn_Shera;
    private Button mBtn_Retry;
    private Button mBtn_Next;
    private Button mBtn_Finish;
    private Button Btn_Back;

    /// <summary>
    /// Map that follows mJigaswTemplate according to GameArchives, or null when there is none. It
    /// decides between Next and Finish, and ClickNext passes it to JigsawController.
    /// </summary>
    private JigaswTemplate nextJigaswTemp;
    
    private RectTransform mCrossPos;

    #region Init

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        // InitUI must run first because InitEvent, InitInfo and InitPostion use the fields it
        // fills.
        InitUI();
        InitEvent();
        InitInfo();
        InitPostion();
    }

    private void InitUI()
    {
        mCrossPos = WJUtils.FindComponent<RectTransform>(gameObject, "CrossPos");
        
        Text mapName = WJUtils.FindComponent<Text>(gameObject, "MapName");
        mapName.text = Common.GetString("@1071") + mJigaswTemplate.JigaswIndex;

        // A win needs every piece: for example, 6 of 6 is a win and 5 of 6 is a loss.
        isWin = mAllGarde == mJigaswTemplate.ModuleMapCount;
        mSp_question = WJUtils.FindComponent<Image>(gameObject, "sp_question");

        mCarPanel = WJUtils.FindComponent<RectTransform>(gameObject, "Car");

        RawImage proto_Icon = WJUtils.FindComponent<RawImage>(gameObject, "raw_icon");
        RectTransform proto_modelSub = WJUtils.FindComponent<RectTransform>(gameObject, "modelub");

        RectTransform tranMapIconTop = WJUtils.FindComponent<RectTransform>(gameObject, "MapIcon");
        RectTransform slotGroup = WJUtils.FindComponent<RectTransform>(gameObject, "group_modelub");

        String[] groupKeys = mJigaswTemplate.ModuleMapKey.Split(',');
        for (int i = 0; i < groupKeys.Length; i++)
        {
            JigaswModelueTemplate jigsawTem = JigaswModelueTemplate.Tem(groupKeys[i]);
            // Only earned pieces are placed on the map picture, under the child named after the
            // piece's tier.
            if (i < mAllGarde)
            {
                RectTransform tierParent = WJUtils.FindComponent<RectTransform>(tranMapIconTop.gameObject,
                    jigsawTem.Tier.ToString());
                RawImage pieceIcon = UnityEngine.Object.Instantiate(proto_Icon, tierParent.transform);
                pieceIcon.gameObject.SetActive(true);
                pieceIcon.name = jigsawTem.key;
                pieceIcon.texture = Common_Locality.GetJigaswTexture(jigsawTem.WinTexture);
                
                RectTransform pieceRect = pieceIcon.GetComponent<RectTransform>();
                string[] str = jigsawTem.MapRect.Split(',');
                // MapRect is comma-separated and parsed with the invariant culture, so a '.'
                // decimal reads the same under any device locale; its first two values give the
                // piece position.
                pieceRect.anchoredPosition = new Vector2(float.Parse(str[0], CultureInfo.InvariantCulture),float.Parse(str[1], CultureInfo.InvariantCulture));
                pieceRect.sizeDelta = new Vector2(float.Parse(str[2], CultureInfo.InvariantCulture),float.Parse(str[2], CultureInfo.InvariantCulture));
            }


            RectTransform tran = UnityEngine.Object.Instantiate(proto_modelSub, slotGroup.transform);
            tran.gameObject.SetActive(true);
            tran.name = i.ToString();
            RawImage slotIcon = WJUtils.FindComponent<RawImage>(tran.gameObject, "icon");
            Image slotQuestion = WJUtils.FindComponent<Image>(tran.gameObject, "question");

            if (i < mAllGarde)
            {
                slotIcon.texture = Common_Locality.GetJigaswTexture(jigsawTem.WinTexture);
            }

            // Each slot shows either the icon or the question mark, never both. With 5 keys and
            // mAllGarde 3, slots 0 to 2 show the piece texture and slots 3 and 4 show the question
            // mark.
            slotIcon.gameObject.SetActive(i < mAllGarde);
            slotQuestion.gameObject.SetActive(i >= mAllGarde);
        }


        //ShareButton
        mBtn_Shera = WJUtils.FindComponent<Button>(gameObject, "btn_shera");
        // The share button stays hidden in the audit package.
        if (GameArchives.IsAuditPackage())
        {
            mBtn_Shera.gameObject.SetActive(false);
        }

        mSp_Log = WJUtils.FindComponent<RectTransform>(gameObject, "log");


        mBtnPanel = WJUtils.FindComponent<RectTransform>(gameObject, "Btn");
        mMoveTager = WJUtils.FindComponent<RectTransform>(gameObject, "moveTager");

        mBtn_Retry = WJUtils.FindComponent<Button>(gameObject, "btn_retry");
        mBtn_Next = WJUtils.FindComponent<Button>(gameObject, "btn_next");
        mBtn_Finish = WJUtils.FindComponent<Button>(gameObject, "btn_finish");

        Btn_Back = WJUtils.FindComponent<Button>(gameObject, "btn_back");


        Image low = WJUtils.FindComponent<Image>(gameObject, "low");
        low.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1079"));
        // The "low" image appears only on a loss.
        low.gameObject.SetActive(!isWin);

        mSp_Effect = WJUtils.FindComponent<RectTransform>(gameObject, "sp_effect");
        mSc_Tween = WJUtils.FindComponent<TweenScale>(gameObject, "btn_next");
        mAnimator = gameObject.GetComponent<Animator>();

        UGUIAnimationEvent uguiAnimationEvent = gameObject.GetComponent<UGUIAnimationEvent>();
        // The Animator calls these callbacks by name from animation events, so the names must
        // match the events in the clips.
        uguiAnimationEvent.SetCallBackEvent("PlayStarTween", this.PlayStarTween);
        uguiAnimationEvent.SetCallBackEvent("PlaySound", this.PlaySound);
        uguiAnimationEvent.SetCallBackEvent("PlaySoundShake", this.PlaySoundShake);

        mSp_Crown = WJUtils.FindComponent<RectTransform>(gameObject, "crown");
        
        confettiLeft = WJUtils.FindComponent<ParticleSystem>(gameObject, "confettiLeft");
        confettiRight = WJUtils.FindComponent<ParticleSystem>(gameObject, "confettiRight");
    }

    private void InitInfo()
    {
        // The large question mark shows only when no piece was earned.
        mSp_question.gameObject.SetActive(mAllGarde == 0);
        mSp_Crown.gameObject.SetActive(isWin);

        mSp_Effect.gameObject.SetActive(isWin);

        nextJigaswTemp = GameArchives.GetNextJigaswTemp(mJigaswTemplate);
        
        
        // On a win, exactly one of Finish and Next shows: Finish for the last map and Next
        // otherwise. On a loss, both stay hidden.
        mBtn_Finish.gameObject.SetActive(nextJigaswTemp == null && isWin);

        mBtn_Next.gameObject.SetActive(nextJigaswTemp != null && isWin);

        ShowCommonType();
    }

    private void InitEvent()
    {
        Btn_Back.onClick.AddListener(OnClickBack);
        mBtn_Next.onClick.AddListener(ClickNext);
        mBtn_Retry.onClick.AddListener(ClickRetry);
        mBtn_Finish.onClick.AddListener(ClickFinish);
        mBtn_Shera.onClick.AddListener(ClickSheraBtn);
    }

    public void PlayStarTween()
    {
        // Confetti plays only on a win, even though the animation event fires in both cases.
        if (isWin)
        {
            confettiLeft.Play();
            confettiRight.Play();
        }
    }

    public void PlaySound()
    {
        Common.PlaySoundEffect("SFX:slide");
    }


    public void PlaySoundShake()
    {
        Common.PlaySoundEffect("SFX:shake");
    }

    private void InitPostion()
    {
        // Starts the result clip whose events call PlayStarTween, PlaySound and PlaySoundShake.
        mAnimator.Play("result_00");
    }

    #endregion

    #region BtnClick

    private void OnClickBack()
    {
        PanelManager.Create<JigaswListPanel>("JigaswListPanel", GameObject.Find("Canvas"), (panel) =>
        {
            panel.FromType = 3;
        });
    }

    private void ClickNext()
    {
        PanelManager.CreateOtherPanel<JigsawController>("JigsawController", GameObject.Find("Canvas"),
            (panel) => { panel.mJigaswTemplate = nextJigaswTemp; });
    }

    private void ClickSheraBtn()
    {
        // The promo view is hidden before the capture and requested again by ShowCommonType near
        // the end of this method.
        HideCrossPromo();

        //坐标转移
        float holdY = mCarPanel.anchoredPosition.y;

        // The car panel moves to the origin and the buttons hide, so the capture is taken in that
        // layout. holdY restores the Y afterwards, while X is set back to 0.
        mCarPanel.anchoredPosition = Vector2.zero;
        mBtnPanel.gameObject.SetActive(false);
        mBtn_Shera.gameObject.SetActive(false);

        mSp_Log.gameObject.SetActive(true);

        String path = Application.persistentDataPath + "/_lastSnapShoot.png";

        // Any earlier snapshot is removed before the new one is written to the same path.
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        // Captures an area the size of the car panel, writes it as a PNG, and destroys the texture
        // once the bytes are saved.
        Texture2D t = Common.Snapshoot((int) mCarPanel.sizeDelta.x, (int) mCarPanel.sizeDelta.y);
        File.WriteAllBytes(path, t.EncodeToPNG());
        UnityEngine.Object.Destroy(t);

        // The share text differs between a win and a loss. The same image path is attached in both
        // cases.
        if (isWin)
        {
            NCUtils.ShareMore(StringsTemplate.Tem("@1018").text, "http://share.example/app", path);
        }
        else
        {
            NCUtils.ShareMore(StringsTemplate.Tem("@1073").text, "http://share.example/app", path);
        }

        ShowCommonType();

        mCarPanel.anchoredPosition = new Vector2(0, holdY);
        mBtnPanel.gameObject.SetActive(true);
        mBtn_Shera.gameObject.SetActive(true);

        mSp_Log.gameObject.SetActive(false);
    }

    private void ClickFinish()
    {
        //返回
        PanelManager.Create<JigaswListPanel>("JigaswListPanel", GameObject.Find("Canvas"), (panel) =>
        {
            panel.FromType = 3;
        });
    }

    private void ClickRetry()
    {
        PanelManager.CreateOtherPanel<JigsawController>("JigsawController", GameObject.Find("Canvas"),
            (panel) => { panel.mJigaswTemplate = mJigaswTemplate; });
    }

    private void HideCrossPromo()
    {
        HideCrossPromoView();
    }

    private void ShowCommonType()
    {
        Common.slastShowChartBoostLocation = 4;

        // Converts the CrossPos size from canvas units to pixels. For example, a width of 540 on a
        // canvas 1080 wide with a screen 2160 pixels wide gives 1080, and after the 0.95 factor
        // below it becomes 1026.
        float promoWidth = mCrossPos.sizeDelta.x / mCanvasScaler.rect.width * Screen.width;
        float promoHeight = mCrossPos.sizeDelta.y / mCanvasScaler.rect.height * Screen.height;

        // The center is a fraction of the canvas. With anchoredPosition x 0 on a width of 1080, X
        // is 540/1080 = 0.5. With y −480 on a height of 1920, Y is (960−480)/1920 = 0.25, and Abs
        // makes the sign of y irrelevant.
        float screenCenterX = (mCrossPos.anchoredPosition.x + mCanvasScaler.rect.width * 0.5f) / mCanvasScaler.rect.width;
        float screenCenterY = (mCanvasScaler.rect.height * 0.5f - Mathf.Abs(mCrossPos.anchoredPosition.y)) / mCanvasScaler.rect.height;

        promoWidth *= 0.95f;
        promoHeight *= 0.95f;

        // When the view is shown, mMoveTager shifts to x 100 and tracking records 0. Otherwise
        // tracking records 1.
        if (ShowCrossPromoView(screenCenterX, screenCenterY, promoWidth, promoHeight, 0))
        {
            mMoveTager.anchoredPosition = new Vector2(100,0);
            MT.Track("showCross",0,3);
        }
        else
        {
            MT.Track("showCross",1,3);
        }
    }


    #endregion

    #region Private Method

    private void AlphaTween(RectTransform tran)
    {
        CanvasGroup group = tran.GetComponent<CanvasGroup>();
        group.alpha = 0;

        // Killing by the group id stops any fade still running, so repeated calls never run two
        // fades on one group.
        DOTween.Kill(group);

        DOTween.To(() => 0, alp => group.alpha = alp, 1, 0.4f).SetId(group).SetDelay(0);
    }

    private void PostionTween(RectTransform tran, float startPos, float endPos)
    {
        tran.gameObject.SetActive(true);

        // Only Y is animated over 0.4 seconds. X is reread on every step, so it keeps its current
        // value.
        DOTween.To(() => startPos, a => tran.anchoredPosition = new Vector2(tran.anchoredPosition.x, a), endPos, 0.4f)
            .SetId(tran);
    }

    #endregion
}
