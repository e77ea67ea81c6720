/*
 * Builds the finished-jigsaw screen. It plays applause and fireworks, places the texture of each
 * won step at its MapRect position, sets the progress text and wires the navigation, share,
 * rating, settings and no-ads buttons. The piece count comes from mAllGarde and the layout from
 * mJigaswTemplate, so both must be set before SuperOnStart runs. In an audit build the Buttons
 * group is hidden and setup stops there. InitStore runs at start and again after a purchase or
 * restore, so the rating and no-ads buttons swap once ads are removed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;
using System.Globalization;

public class JigsawOver : EffectWidget
{
    /// <summary>
    /// Number of steps won. Only that many leading steps of the map get a piece.
    /// </summary>
    public int mAllGarde;
    public int mJigsawPlan;
    public JigaswTemplate mJigaswTemplate;

    //播放特效
    private void PlayEffect()
    {
        Common.PlaySoundEffect("SFX:applause");
        Common.PlaySoundEffect("SFX:firework");

        // Looked up on each call, so a StageFirework particle system must exist under this object.
        ParticleSystem particle = WJUtils.FindComponent<ParticleSystem>(gameObject, "StageFirework");
        particle.Play();
    }

    private Button mRestoreBtn;
    private Image mSoundBtn;
    private Image mMusicBtn;

    private GameObject mSettingGroup;
    private GameObject AllSettingBtn;
    /// <summary>
    /// Tracks whether settings are open. OnClickSetting flips it and shows or hides both objects
    /// from it.
    /// </summary>
    private bool mIsSettingOpened = false;

    protected override void SuperOnStart()
    {
        PlayEffect();

        RawImage proto_Icon = WJUtils.FindComponent<RawImage>(gameObject, "MapIcon");
        RectTransform content = WJUtils.FindComponent<RectTransform>(gameObject, "Btn_Continue");
        string[] map = mJigaswTemplate.ModuleMapKey.Split(',');
        for (int i = 0; i < map.Length; i++)
        {
            // Only the first mAllGarde keys get a piece. With 4 keys and mAllGarde 2, pieces 0 and
            // 1 are placed and the loop skips the rest.
            if (mAllGarde > i)
            {
                JigaswModelueTemplate jigsawTem = JigaswModelueTemplate.Tem(map[i]);
                RawImage img = Instantiate(proto_Icon, content.transform);
                img.gameObject.SetActive(true);
                img.name = jigsawTem.key;
                img.texture = Common_Locality.GetJigaswTexture(jigsawTem.WinTexture);
                RectTransform rect = img.GetComponent<RectTransform>();
                // MapRect is x, y, size, parsed with invariant culture. The third value sets both
                // width and height, so every piece is square.
                string[] pos = jigsawTem.MapRect.Split(',');
                rect.anchoredPosition = new Vector2(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture));
                rect.sizeDelta = new Vector2(float.Parse(pos[2], CultureInfo.InvariantCulture), float.Parse(pos[2], CultureInfo.InvariantCulture));
            }
        }

        // For mJigsawPlan 3 the key is "@Jigasw_3".
        Common.SetString(gameObject, "plan", "@Jigasw_" + mJigsawPlan);

        //按钮绑定
        WJUtils.FindComponent<Button>(gameObject, "btn_back").onClick.AddListener(OnClickBack);
        //蒙版点击
        UGUIEvent mask = WJUtils.FindComponent<UGUIEvent>(gameObject, "mask");
        // Clicking the mask leaves for the jigsaw list with FromType 3; the back button uses 1.
        mask.onPointerClick += (sender) =>
        {
            PanelManager.Create<JigaswListPanel>("JigaswListPanel", GameObject.Find("Canvas"), panel =>
            {
                panel.FromType = 3;
            });
        };

        // Audit builds hide all buttons and return before settings, sharing and store are set up,
        // so those fields stay null there.
        if (GameArchives.IsAuditPackage())
        {
            WJUtils.FindGameObjectByNameInAllChildren(gameObject, "Buttons").gameObject.SetActive(false);
            return;
        }

        // The GameCenter button is removed at once rather than hidden.
        GameObject.DestroyImmediate(WJUtils.FindComponent<Button>(gameObject, "GameCenter").gameObject);

        //----设置按钮
        WJUtils.FindComponent<Button>(gameObject, "Setting").onClick.AddListener(OnClickSetting);

        //分享
        WJUtils.FindComponent<Button>(gameObject, "Share").onClick.AddListener(OnClickShare);
        //评价
        WJUtils.FindComponent<Button>(gameObject, "Appraise").onClick.AddListener(OnClickAppraise);

        AllSettingBtn = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "AllSettingBtn");
        mSettingGroup = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "SettingMask");
        // The settings group starts closed, matching mIsSettingOpened being false.
        mSettingGroup.SetActive(false);
        AllSettingBtn.SetActive(false);

        // Pressing the mask behind the settings toggles them, which closes them while they are
        // open.
        mSettingGroup.GetComponent<UGUIEvent>().onPointerDown += (sender) =>
        {
            OnClickSetting();
        };

        //----音效
        mSoundBtn = WJUtils.FindComponent<Image>(gameObject, "sound");
        mSoundBtn.GetComponent<Button>().onClick.AddListener(OnClickSound);
        // Uses the same flag-to-sprite mapping as OnClickSound, so the icon matches the setting on
        // first show.
        mSoundBtn.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.IsHaveSoundEffect ? "Setting_Mute" : "Setting_Unmute");

        //----背景音乐
        mMusicBtn = WJUtils.FindComponent<Image>(gameObject, "music");
        mMusicBtn.GetComponent<Button>().onClick.AddListener(OnClickMusic);
        mMusicBtn.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, WJSound2D.MuteBackground ? "Icon_musicoff" : "Icon_musicon");

        //----GDPR
        if (Gdpr.IsEu())
        {
            //----Gdpr
            WJUtils.FindComponent<Button>(gameObject, "gdpr").onClick.AddListener(OnClickGDPR);
        }
        else
        {
            // Outside the EU the GDPR button is hidden; inside it, the button opens OnClickGDPR.
            WJUtils.FindComponent<Button>(gameObject, "gdpr").gameObject.SetActive(false);
        }

        InitStore();
    }

    private void InitStore()
    {
        // Exactly one of the two is shown: Appraise once ads are removed, NoAds before that.
        WJUtils.FindComponent<Button>(gameObject, "Appraise").gameObject.SetActive(Common.IsAdsRemoved());
        WJUtils.FindComponent<Button>(gameObject, "NoAds").gameObject.SetActive(!Common.IsAdsRemoved());

        // Appraise is already bound in SuperOnStart, and InitStore runs again after each purchase,
        // so the listeners are cleared first and each button keeps one.
        WJUtils.FindComponent<Button>(gameObject, "Appraise").onClick.RemoveAllListeners();
        WJUtils.FindComponent<Button>(gameObject, "Appraise").onClick.AddListener(OnClickAppraise);

        //----无广告
        WJUtils.FindComponent<Button>(gameObject, "NoAds").onClick.RemoveAllListeners();
        WJUtils.FindComponent<Button>(gameObject, "NoAds").onClick.AddListener(OnClickNoAds);

        //----历史购买
        mRestoreBtn = WJUtils.FindComponent<Button>(gameObject, "restore");
        // The restore button is hidden here on every run, even after a purchase.
        mRestoreBtn.gameObject.SetActive(false);
    }


    /// <summary>
    /// Hides the Buttons group so it is not in the snapshot, then shows it again before returning.
    /// </summary>
    private void OnClickShare()
    {
        RectTransform canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();

        RectTransform groupHidden = WJUtils.FindComponent<RectTransform>(gameObject, "Buttons");
        groupHidden.gameObject.SetActive(false);

        string screenShootPath = Application.persistentDataPath + "/_lastSnapShoot.png";
        // Any earlier snapshot is deleted, so the shared file is the new one.
        if (File.Exists(screenShootPath))
        {
            File.Delete(screenShootPath);
        }
        // Captured from the main camera at the canvas size, truncated to whole pixels.
        Texture2D snapShoot = Common.Snapshoot(Camera.main, (int)canvas.sizeDelta.x, (int)canvas.sizeDelta.y);
        File.WriteAllBytes(screenShootPath, snapShoot.EncodeToPNG());
        // The texture is destroyed once its PNG bytes are on disk, since only the file is shared.
        GameObject.Destroy(snapShoot);

        // The share text comes from string key @1018, with the snapshot path attached.
        NCUtils.ShareMore(StringsTemplate.Tem("@1018").text, "http://share.example/app", screenShootPath);

        groupHidden.gameObject.SetActive(true);
    }

    private void OnClickGameCenter()
    {
        Social.ShowLeaderboardUI();
    }

    private void OnClickAppraise()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.lanvirex.drawin");
    }

    private void OnClickBack()
    {
        PanelManager.Create<JigaswListPanel>("JigaswListPanel", GameObject.Find("Canvas"), panel =>
        {
            panel.FromType = 1;
        });
    }

    private void OnClickSetting()
    {
        mIsSettingOpened = !mIsSettingOpened;
        mSettingGroup.SetActive(mIsSettingOpened);
        AllSettingBtn.SetActive(mIsSettingOpened);
    }

    private void OnClickSound()
    {
        // Flips the global sound flag and redraws the icon with the same mapping used at start.
        Common.IsHaveSoundEffect = !Common.IsHaveSoundEffect;
        mSoundBtn.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.IsHaveSoundEffect ? "Setting_Mute" : "Setting_Unmute");
    }

    private void OnClickMusic()
    {
        // Flips background-music mute and redraws the icon to match.
        WJSound2D.MuteBackground = !WJSound2D.MuteBackground;
        mMusicBtn.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, WJSound2D.MuteBackground ? "Icon_musicoff" : "Icon_musicon");
    }

    private void OnClickGDPR()
    {
        // Clears the TopGdprTips flag before switching to the GDPR scene.
        TopGdprTips.isshow = false;
        Gdpr.ChangeToThis(1, ApplicationScene.StartGame, ApplicationScene.GDPR_MT);
    }

    private void OnClickNoAds()
    {
        // Purchase source 2 is kept in GameArchives, so both iap events and the pay event carry
        // it.
        GameArchives.IAPNoAdsFrom = 2;
        MT.Track("iap", 1, "", GameArchives.IAPNoAdsFrom);
        WJUtils.InAppPurchase(9002, StoreTemplate.Tem("NoAds").IapId, delegate (int callbackTag, string callbackValue)
        {
            MT.Track("iap", 2, "", GameArchives.IAPNoAdsFrom);
            // The price is sent as amount and currency code joined by a dot, both looked up from
            // callbackValue.
            MT.Track("pay", GameArchives.IAPNoAdsFrom, "NoAds", Common.GetProductNumericPriceByIapId(callbackValue, true) + "." + Common.GetProductCurrencyCodeByIapId(callbackValue));
            //购买成功后移除广告
            WJUtils.SetAdsRemoved(true);
            WJUtils.HideAds();
            // InitStore swaps Appraise in for NoAds now that ads are removed.
            InitStore();
        });
    }

    private void OnClickRestore()
    {
        WJUtils.InAppRestore(9001, delegate (int callbackTag, string callbackValue)
        {
            // Only a callback with tag 9001 and value "R" counts as a restore; anything else
            // leaves the store buttons as they are.
            if (callbackTag == 9001 && callbackValue == "R")
            {
                WJUtils.SetAdsRemoved(true);
                WJUtils.HideAds();
                InitStore();
            }
        });
    }
}
