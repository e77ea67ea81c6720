/*
 * Keeps the player's saved progress in static dictionaries mirrored to PlayerPrefs: star grades
 * and attempt counters for each map, grouped by sequence, plus jigsaw progress, one-way unlock
 * flags, hint counts, login days and retention events. The first read of Inst runs Init, and Init
 * does its work only once: it loads the flags, builds the map records from MapTemplate.Lis and the
 * jigsaw records from JigaswTemplate.Dic, and unlocks the next map or puzzle when nothing open is
 * left unfinished. After that, SaveGarde and SaveJigsawGarde update a record, unlock its follower
 * at key plus one and write the record back. Getters such as GetNowLevelKey scan the same
 * dictionaries, and every map and jigsaw key must parse as an integer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameArchives
{
    /// <summary>
    /// Saved state of one map. Garde is -1 when the map has no record, 0 when unlocked but not
    /// passed, 1 to 3 for stars and 4 for perfect. GetAllStarCount counts grade 4 as 3 stars, and
    /// GetAllCrownCount counts it as a crown. Each Pass-style counter stays negative (minus the
    /// number of plays) until its goal is first reached, then flips to positive and freezes.
    /// </summary>
    public class MapDataCollect
    {
        /// <summary>
        /// Grade as described on the class; SaveGarde only ever raises it.
        /// </summary>
        public int Garde = 0;
        public int PlayCount = 0;
        /// <summary>
        /// 通过倍数
        /// </summary>
        public int Pass = 0;

        /// <summary>
        /// Becomes positive only on a play graded exactly 3; a grade of 4 leaves it counting down.
        /// </summary>
        public int ThreeStarPass = 0;

        public int PerfectStarPass = 0;//完美通过倍数

        public MapDataCollect(int garde, int playcount, int pass, int three, int perfect)
        {
            Garde = garde;
            PlayCount = playcount;
            Pass = pass;
            ThreeStarPass = three;
            PerfectStarPass = perfect;
        }

        /// <summary>
        /// Joins the three counters with ";" and shows any counter that has not flipped as 0. For
        /// example, Pass 3, ThreeStarPass -4 and PerfectStarPass -4 give "3;0;0".
        /// </summary>
        public string GetV6()
        {
            return (Pass <= 0 ? 0 : Pass) + ";" + (ThreeStarPass <= 0 ? 0 : ThreeStarPass) + ";" + (PerfectStarPass <= 0 ? 0 : PerfectStarPass);
        }
    }
    /// <summary>
    /// Saved state of one jigsaw. Plan is the progress, and the puzzle counts as complete when Plan
    /// equals the template's ModuleMapCount. Pass follows the same sign rule as on the map class,
    /// flipping positive when the puzzle is first completed.
    /// </summary>
    public class JigsawDataCollect
    {
        public int Plan = 0;
        public int PlayCount = 0;
        public int Pass = 0;

        public JigsawDataCollect(int plan, int playcount, int pass)
        {
            Plan = plan;
            PlayCount = playcount;
            Pass = pass;
        }
    }

    #region 平台判断

    public static bool IsAndroidPackage()
    {
		return true;
    }

	public static bool IsDomesticAdChannel()
	{
		return true;
	}


    /// <summary>
    /// 审核模式下的渠道
    /// </summary>
    /// <returns></returns>
    public static bool IsAuditPackage()
    {
		return true;
    }

    /// <summary>
    ///  iphone X X
    /// </summary>
    public static bool IsIphoneXSeries()
    {
        // The names are compared exactly and are case-sensitive, so any other device string
        // returns false.
        string deviceType = WJUtils.GetDeviceType();
        return deviceType == "iPhoneX" || deviceType == "iPhoneXS" || deviceType == "iPhoneXSMax" || deviceType == "iPhoneXR";
    }
    #endregion

    /// <summary>
    /// Set when the type is first initialised, so it starts as the load time until something
    /// overwrites it.
    /// </summary>
    public static DateTime s_last_show_ads_time = DateTime.Now;


    private static GameArchives _gamearchives = null;
    /// <summary>
    /// All data is static, so the instance holds nothing. The getter acts as a lazy trigger: its
    /// first read creates the instance and runs Init.
    /// </summary>
    public static GameArchives Inst
    {
        get
        {
            if (_gamearchives == null)
            {
                _gamearchives = new GameArchives();
                Init();
            }
            return _gamearchives;
        }
    }
    #region 归档数据
    //每个分组最高红皇冠点亮的地图等级
    public static Dictionary<string, int> Dic_GroupMaxPassLevel = new Dictionary<string, int>();
    //地图模板 
    public static Dictionary<int, List<MapTemplate>> Dic_AllMapTemp = new Dictionary<int, List<MapTemplate>>();
    //归档星级地图数据
    public static Dictionary<int, Dictionary<string, MapDataCollect>> Dic_MapDataCollect = new Dictionary<int, Dictionary<string, MapDataCollect>>();

    //地图模板 Key：地图ID Value 地图模板
    public static Dictionary<string, JigaswTemplate> Dic_JigaswTemplate = new Dictionary<string, JigaswTemplate>();
    /// <summary>
    /// Holds only puzzles that are unlocked or have saved progress. Templates whose IsNull is set
    /// are never added.
    /// </summary>
    public static Dictionary<string, JigsawDataCollect> Dic_JigsawDataCollect = new Dictionary<string, JigsawDataCollect>();

    #endregion
    #region 玩家数据
    private static bool isInit = false;

    private static int sAllEndlessCount = 0;
    /// <summary>
    /// The getter always reads PlayerPrefs, so the static field only mirrors the last value set.
    /// The setter writes without calling PlayerPrefs.Save.
    /// </summary>
    public static int AllEndlessCount
    {
        get
        {
            return PlayerPrefs.GetInt("GA-AllEndlessCount", 0);
        }
        set
        {
            sAllEndlessCount = value;
            PlayerPrefs.SetInt("GA-AllEndlessCount", sAllEndlessCount);
        }
    }

    //记录玩家购买去广告入口的值，用于归档
    public static int IAPNoAdsFrom
    {
        get;
        set;
    }

    //登录次数（用于暂时模拟留存数据）
    public static int LoginTimes
    {
        get;
        private set;
    }

    /// <summary>
    /// 提示连续失败次数（用于查看广告得到hint）
    /// </summary>
    public static int TipsContinuousFailureCount
    {
        get;
        set;
    }

    /// <summary>
    /// 连续失败次数（用于直接弹广告得到hint）
    /// </summary>
    private static int sContinuousFailureCount = 0;
    /// <summary>
    /// On the first read, when nothing is saved, the getter stores 0, saves, and returns 2. Every
    /// later read returns the in-memory field, which starts at 0 each session because the setter
    /// does not persist it.
    /// </summary>
    public static int ContinuousFailureCount
    {
        get
        {
            int savedValue = PlayerPrefs.GetInt("GA-ContinuousFailureCount", -1);
            if (savedValue == -1)
            {
                PlayerPrefs.SetInt("GA-ContinuousFailureCount", 0);
                PlayerPrefs.Save();
                return 2;
            }

            return sContinuousFailureCount;
        }
        set
        {
            sContinuousFailureCount = value;
        }
    }

    //Class B新用户下解锁无尽模式的关卡数参数
    public static int UnLockEndlessTipsClass_B = 20;
    //Class C老用户下解锁无尽模式的关卡数参数
    public static int UnLockEndlessLevelCount = 20;

    private static int sIsOpenJigsaw = 0;
    /// <summary>
    /// A one-way flag: only a change to 1 is stored and persisted, and assigning 0 or any other
    /// value is ignored. The same rule holds for the other IsPopup and IsOpen flags below.
    /// </summary>
    public static int IsOpenJigsaw
    {
        get
        {
            return sIsOpenJigsaw;
        }
        set
        {
            if (value == 1 && sIsOpenJigsaw != value)
            {
                sIsOpenJigsaw = value;
                PlayerPrefs.SetInt("GA-IsOpenJigsaw", value);
                PlayerPrefs.Save();
            }
        }
    }

    private static int sIsPopupJigsawUnlock = 0;
    public static int IsPopupJigsawUnlock
    {
        get
        {
            return sIsPopupJigsawUnlock;
        }
        set
        {
            if (value == 1 && sIsPopupJigsawUnlock != value)
            {
                sIsPopupJigsawUnlock = value;
                PlayerPrefs.SetInt("GA-IsPopupJigsawUnlock", value);
                PlayerPrefs.Save();
            }
        }
    }
    private static int sIsOpenEndless = 0;
    public static int IsOpenEndless
    {
        get
        {
            return sIsOpenEndless;
        }
        set
        {
            if (value == 1 && sIsOpenEndless != value)
            {
                sIsOpenEndless = value;
                PlayerPrefs.SetInt("GA-IsOpenEndless", value);
                PlayerPrefs.Save();
            }
        }
    }

    private static int sIsPopupEndlessUnlock = 0;
    public static int IsPopupEndlessUnlock
    {
        get
        {
            return sIsPopupEndlessUnlock;
        }
        set
        {
            if (value == 1 && sIsPopupEndlessUnlock != value)
            {
                sIsPopupEndlessUnlock = value;
                // The PlayerPrefs key for this flag carries a leading "s", and InitInfo reads it
                // back under that same key.
                PlayerPrefs.SetInt("GA-sIsPopupEndlessUnlock", value);
                PlayerPrefs.Save();
            }
        }
    }

    private static int sIsPopupEndlessUnlockWindows = 0;
    public static int IsPopupEndlessUnlockWindows
    {
        get
        {
            return sIsPopupEndlessUnlockWindows;
        }
        set
        {
            if (value == 1 && sIsPopupEndlessUnlockWindows != value)
            {
                sIsPopupEndlessUnlockWindows = value;
                PlayerPrefs.SetInt("GA-sIsPopupEndlessUnlockWindows", value);
                PlayerPrefs.Save();
            }
        }
    }

    private static int sEndlessHigScore = 0;
    public static int EndlessHigScore
    {
        get
        {
            return sEndlessHigScore;
        }
        set
        {
            // Only a higher score is kept and persisted, so lower or equal values are dropped.
            if (sEndlessHigScore < value)
            {
                sEndlessHigScore = value;
                PlayerPrefs.SetInt("GA-EndlessHigScore", value);
                PlayerPrefs.Save();
            }
        }
    }

    public static string OldTextMaxLevel
    {
        get;
        set;
    }
    #endregion
    #region 初始化归档数据
    /// <summary>
    /// 初始化地图数据
    /// </summary>
    public static void Init()
    {
        if (!isInit)
        {
            isInit = true;
            Login();
            InitInfo();
            InitGrade();
            InitJigasw();
        }
    }

    private static void Login()
    {
        LoginTimes = PlayerPrefs.GetInt("GA-LoginTimes", 0);
        // The date parts are not zero-padded. The string only serves to tell one calendar day from
        // the next, so LoginTimes rises at most once per day.
        string currentDate = string.Format("{0}-{1}-{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        string lastLoginDate = PlayerPrefs.GetString("GA-LastLoginDate", string.Empty);
        if (currentDate != lastLoginDate)
        {
            LoginTimes++;
            PlayerPrefs.SetInt("GA-LoginTimes", LoginTimes);
            PlayerPrefs.SetString("GA-LastLoginDate", currentDate);
            PlayerPrefs.Save();
        }
        string _RetainedTime = PlayerPrefs.GetString("RetainedTime");
        // Without a first-login time stored under RetainedTime, no retention events are checked.
        if (_RetainedTime == string.Empty)
        {
            return;
        }
        // Convert.ToDateTime parses with the current culture and throws FormatException on text it
        // cannot parse.
        DateTime _firstLoginTime = Convert.ToDateTime(_RetainedTime);
        TimeSpan Retime = DateTime.Now.Date - _firstLoginTime.Date;
        // Counts whole calendar days between the first login and today. Only days 1, 3, 7 and 14
        // log an event, each at most once because a flag key is set; a login that misses the exact
        // day never sends that event.
        int retainedDay = (int)Retime.TotalDays;
        if (retainedDay == 1)
        {
            if (PlayerPrefs.GetInt("Day 1 Retained", 0) == 0)
            {
                PlayerPrefs.SetInt("Day 1 Retained", 1);
                MT.LogCustomEvent("Day 1 Retained");
            }
        }
        else if (retainedDay == 3)
        {
            if (PlayerPrefs.GetInt("Day 3 Retained", 0) == 0)
            {
                PlayerPrefs.SetInt("Day 3 Retained", 1);
                MT.LogCustomEvent("Day 3 Retained");
            }
        }
        else if (retainedDay == 7)
        {
            if (PlayerPrefs.GetInt("Day 7 Retained", 0) == 0)
            {
                PlayerPrefs.SetInt("Day 7 Retained", 1);
                MT.LogCustomEvent("Day 7 Retained");
            }
        }
        else if (retainedDay == 14)
        {
            if (PlayerPrefs.GetInt("Day 14 Retained", 0) == 0)
            {
                PlayerPrefs.SetInt("Day 14 Retained", 1);
                MT.LogCustomEvent("Day 14 Retained");
            }
        }
    }

    private static void InitInfo()
    {
        // The one-way setters mean a stored 1 is written back and saved again, while a stored 0
        // leaves the default of 0. The high score goes through its only-if-higher setter, and the
        // two counters bypass their setters.
        IsPopupJigsawUnlock = PlayerPrefs.GetInt("GA-IsPopupJigsawUnlock", 0);
        IsOpenJigsaw = PlayerPrefs.GetInt("GA-IsOpenJigsaw", 0);
        IsOpenEndless = PlayerPrefs.GetInt("GA-IsOpenEndless", 0);
        EndlessHigScore = PlayerPrefs.GetInt("GA-EndlessHigScore", 0);
        sAllEndlessCount = PlayerPrefs.GetInt("GA-AllEndlessCount", 0);
        IsPopupEndlessUnlock = PlayerPrefs.GetInt("GA-sIsPopupEndlessUnlock", 0);
        IsPopupEndlessUnlockWindows = PlayerPrefs.GetInt("GA-sIsPopupEndlessUnlockWindows", 0);
		sAwardTipsTimes = PlayerPrefs.GetInt("GA-AwardTipsTimes", 0);
    }

    /// <summary>
    /// 归档数据解析
    /// </summary>
    private static void InitGrade()
    {
        // Set when any saved map has grade 0. An unlocked but unpassed map then already exists, so
        // no further map is unlocked at the end of this method.
        bool NoEndlessLevel = false;


        List<MapTemplate> _all = MapTemplate.Lis();
        for (int i = 0; i < _all.Count; i++)
        {
            // Groups the templates by Sequence. Each list keeps the order in which MapTemplate.Lis
            // returned them.
            if (Dic_AllMapTemp.ContainsKey(_all[i].Sequence))
            {
                Dic_AllMapTemp[_all[i].Sequence].Add(_all[i]);
            }
            else
            {
                List<MapTemplate> lis_MapTemp = new List<MapTemplate>();
                lis_MapTemp.Add(_all[i]);
                Dic_AllMapTemp.Add(_all[i].Sequence, lis_MapTemp);
            }
        }

        foreach (int key in Dic_AllMapTemp.Keys)
        {
            List<MapTemplate> lis_MapTemp = Dic_AllMapTemp[key];
            for (int i = 0; i < lis_MapTemp.Count; i++)
            {
                if (!lis_MapTemp[i].IsNull)
                {
                    // A missing key reads as -1 and means the map was never unlocked.
                    int _saveGarde = PlayerPrefs.GetInt(lis_MapTemp[i].key, -1);//地图等级
                    if (_saveGarde != -1)
                    {
                        if (_saveGarde == 0)
                        {
                            NoEndlessLevel = true;
                        }
                        int _playCount = PlayerPrefs.GetInt("PlayCount_" + lis_MapTemp[i].key, 0);//体验次数
                        int _pass = PlayerPrefs.GetInt("Pass_" + lis_MapTemp[i].key, 0);
                        int _three = PlayerPrefs.GetInt("ThreeStarPass_" + lis_MapTemp[i].key, 0);
                        int _perfect = PlayerPrefs.GetInt("PerfectStarPass_" + lis_MapTemp[i].key, 0);//完美通过次数


                        MapDataCollect _md = new MapDataCollect(_saveGarde, _playCount, _pass, _three, _perfect);
                        if (Dic_MapDataCollect.ContainsKey(key))
                        {
                            // Dictionary.Add throws ArgumentException on a repeated key, so map
                            // keys must be unique within a sequence.
                            Dic_MapDataCollect[key].Add(lis_MapTemp[i].key, _md);
                        }
                        else
                        {
                            Dictionary<string, MapDataCollect> tempmdc = new Dictionary<string, MapDataCollect>();
                            tempmdc.Add(lis_MapTemp[i].key, _md);
                            Dic_MapDataCollect.Add(key, tempmdc);
                        }
                    }
                    else if (IsAuditPackage())//审核渠道有的话，地图都解锁
                    {
                        int _playCount = PlayerPrefs.GetInt("PlayCount_" + lis_MapTemp[i].key, 0);//体验次数
                        int _pass = PlayerPrefs.GetInt("Pass_" + lis_MapTemp[i].key, 0);
                        int _three = PlayerPrefs.GetInt("ThreeStarPass_" + lis_MapTemp[i].key, 0);
                        int _perfect = PlayerPrefs.GetInt("PerfectStarPass_" + lis_MapTemp[i].key, 0);//完美通过次数

                        MapDataCollect _md = new MapDataCollect(0, _playCount, _pass, _three, _perfect);
                        if (Dic_MapDataCollect.ContainsKey(key))
                        {
                            Dic_MapDataCollect[key].Add(lis_MapTemp[i].key, _md);
                        }
                        else
                        {
                            Dictionary<string, MapDataCollect> tempmdc = new Dictionary<string, MapDataCollect>();
                            tempmdc.Add(lis_MapTemp[i].key, _md);
                            Dic_MapDataCollect.Add(key, tempmdc);
                        }
                    }
                }
            }
        }
        // With no records at all, the first template of sequence 0 is unlocked and saved, so
        // GetNowLevelKey always has data to scan.
        if (Dic_MapDataCollect.Count <= 0)
        {
            Dictionary<string, MapDataCollect> tempmdc = new Dictionary<string, MapDataCollect>();
            tempmdc.Add(Dic_AllMapTemp[0][0].key, SaveMapDataCollect(Dic_AllMapTemp[0][0].key));
            Dic_MapDataCollect.Add(0, tempmdc);
        }
        else if (!NoEndlessLevel)
        {
            // When every loaded map is passed, the map one key past the newest record is unlocked
            // with a zeroed saved record.
            MapTemplate _nextTemp = MapTemplate.Tem(GetNowLevelKey());
            MapDataCollect _mdc = GetMapDataCollect(_nextTemp.key, _nextTemp.Sequence);
            MapTemplate temp = GetNextMapTemp(_nextTemp);
            if (temp != null)
            {
                MapDataCollect _savemdc = null;
                if (Dic_MapDataCollect.ContainsKey(temp.Sequence))
                {
                    if (Dic_MapDataCollect[temp.Sequence].ContainsKey(temp.key))
                    {
                        _savemdc = Dic_MapDataCollect[temp.Sequence][temp.key];
                    }
                }
                if (_savemdc == null || _mdc.Garde == 0)
                {
                    if (Dic_MapDataCollect.ContainsKey(temp.Sequence))
                    {
                        if (Dic_MapDataCollect[temp.Sequence].ContainsKey(temp.key))
                        {
                            Dic_MapDataCollect[temp.Sequence][temp.key] = SaveMapDataCollect(temp.key, null);
                        }
                        else
                        {
                            Dic_MapDataCollect[temp.Sequence].Add(temp.key, SaveMapDataCollect(temp.key, null));
                        }
                    }
                    else
                    {
                        Dictionary<string, MapDataCollect> tempmdc = new Dictionary<string, MapDataCollect>();
                        tempmdc.Add(temp.key, SaveMapDataCollect(temp.key, null));
                        Dic_MapDataCollect.Add(temp.Sequence, tempmdc);
                    }
                }
            }
        }
        // Publishes the newest map key, which is the highest key in the highest sequence.
        MT.Level = GetNowLevelKey();
    }

    private static void InitJigasw()
    {
        // Stays true only when every saved puzzle has progress of at least its ModuleMapCount and
        // no default-unlocked puzzle is still unsaved. Only then is the next puzzle unlocked.
        bool isOpenJigsaw = true;

        Dic_JigaswTemplate = JigaswTemplate.Dic();

        foreach (JigaswTemplate temp in Dic_JigaswTemplate.Values)
        {
            if (temp.IsNull)
            {
                continue;
            }
            // A missing key reads as -1 and means the puzzle was never unlocked. Any saved value,
            // even 0, counts as unlocked.
            int _saveGarde = PlayerPrefs.GetInt("GA_Jigasw_" + temp.key, -1);//进度
            if (_saveGarde != -1)
            {
                int _playCount = PlayerPrefs.GetInt("GA_Jigasw_PlayCount_" + temp.key, 0);//体验次数
                int _pass = PlayerPrefs.GetInt("GA_Jigasw_Pass_" + temp.key, 0);

                JigsawDataCollect _jdc = new JigsawDataCollect(_saveGarde, _playCount, _pass);
                if (temp.ModuleMapCount > _saveGarde)
                {
                    isOpenJigsaw = false;
                }
                if (!Dic_JigsawDataCollect.ContainsKey(temp.key))
                {
                    Dic_JigsawDataCollect.Add(temp.key, _jdc);
                }
            }
            else if (temp.IsDefaultUnlock)
            {
                isOpenJigsaw = false;
                int _playCount = PlayerPrefs.GetInt("GA_Jigasw_PlayCount_" + temp.key, 0);//体验次数
                int _pass = PlayerPrefs.GetInt("GA_Jigasw_Pass_" + temp.key, 0);
                JigsawDataCollect _jdc = new JigsawDataCollect(0, _playCount, _pass);
                if (!Dic_JigsawDataCollect.ContainsKey(temp.key))
                {
                    Dic_JigsawDataCollect.Add(temp.key, _jdc);
                }
            }
        }
        if (isOpenJigsaw)
        {
            JigaswTemplate _nextTemp = null;
            int _maxIndex = 0;
            // Picks the saved puzzle with the highest JigaswIndex. A puzzle must have an index
            // above 0 to be chosen.
            foreach (string key in Dic_JigsawDataCollect.Keys)
            {
                JigaswTemplate temps;
                if (Dic_JigaswTemplate.TryGetValue(key, out temps))
                {
                    if (_maxIndex < temps.JigaswIndex)
                    {
                        _maxIndex = temps.JigaswIndex;
                        _nextTemp = temps;
                    }
                }
            }
            string nextMap = string.Empty;
            JigaswTemplate temp = GetNextJigaswTemp(_nextTemp, ref nextMap);
            if (temp != null)
            {
                // A placeholder template still gets zeroed PlayerPrefs entries under the key one
                // higher, but no dictionary record.
                if (temp.IsNull)
                {
                    SaveJigsawDataCollect(nextMap, null);
                }
                else
                {
                    if (!Dic_JigsawDataCollect.ContainsKey(temp.key))
                    {
                        Dic_JigsawDataCollect.Add(temp.key, SaveJigsawDataCollect(temp.key, null));
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each non-null classify template, splits its comma-separated Sequence list and stores the
    /// GroudIndex of the highest unlocked map among those sequences. Dictionary.Add throws if two
    /// templates share a GroupNum.
    /// </summary>
    static void InitMaxLevel()
    {
        List<ClassifyTemplate> temps = ClassifyTemplate.Lis();

        for (int i = 0; i < temps.Count; i++)
        {
            if (!temps[i].IsNull)
            {
                string[] _seq = temps[i].Sequence.Split(',');
                MapTemplate temp = MapTemplate.Tem(GetGroupMaxLevelKey(_seq));
                Dic_GroupMaxPassLevel.Add(temps[i].GroupNum, temp.GroudIndex);
            }
        }
    }
    #endregion
    #region 归档数据接口
    /// <summary>
    /// 保存地图数据
    /// </summary>
    public static void SaveGarde(MapTemplate temp, int garde, string group = "")
    {
        int _sequence = temp.Sequence;
        if (Dic_MapDataCollect.ContainsKey(_sequence) && Dic_MapDataCollect[_sequence].ContainsKey(temp.key))//分组已解锁
        {
            if (Dic_MapDataCollect[_sequence].ContainsKey(temp.key))//地图已解锁
            {
                MapDataCollect _mdc = Dic_MapDataCollect[_sequence][temp.key];
                // Any positive grade unlocks the map at key plus one when that map has no record
                // yet, or when this map had not been passed before. MT.Level then moves to the new
                // map, and its saved record is set to zeros.
                if (garde > 0)
                {
                    MapTemplate _nextMapTemp = GetNextMapTemp(temp);
                    if (_nextMapTemp != null)
                    {
                        MapDataCollect _next_mdc = null;
                        if (Dic_MapDataCollect.ContainsKey(_nextMapTemp.Sequence))
                        {
                            if (Dic_MapDataCollect[_nextMapTemp.Sequence].ContainsKey(_nextMapTemp.key))
                            {
                                _next_mdc = Dic_MapDataCollect[_nextMapTemp.Sequence][_nextMapTemp.key];
                            }
                        }
                        if (_next_mdc == null || _mdc.Garde == 0)
                        {
                            MT.Level = int.Parse(_nextMapTemp.key);
                            if (Dic_MapDataCollect.ContainsKey(_nextMapTemp.Sequence))
                            {
                                if (Dic_MapDataCollect[_nextMapTemp.Sequence].ContainsKey(_nextMapTemp.key))
                                {
                                    Dic_MapDataCollect[_nextMapTemp.Sequence][_nextMapTemp.key] = SaveMapDataCollect(_nextMapTemp.key, null);
                                }
                                else
                                {
                                    Dic_MapDataCollect[_nextMapTemp.Sequence].Add(_nextMapTemp.key, SaveMapDataCollect(_nextMapTemp.key, null));
                                }
                            }
                            else
                            {
                                Dictionary<string, MapDataCollect> tempmdc = new Dictionary<string, MapDataCollect>();
                                tempmdc.Add(_nextMapTemp.key, SaveMapDataCollect(_nextMapTemp.key, null));
                                Dic_MapDataCollect.Add(_nextMapTemp.Sequence, tempmdc);
                            }

                        }
                    }
                }
            }
            Dic_MapDataCollect[_sequence][temp.key].PlayCount++;
            // Worked example: a record with Garde 0 and Pass 0 fails twice, so Pass goes -1 then
            // -2. A pass at 2 stars makes it -3, then Math.Abs turns it into 3. Garde becomes 2,
            // so later plays leave Pass alone.
            if (Dic_MapDataCollect[_sequence][temp.key].Garde <= 0)//本次过关没有获得过奖励才记录通过倍数
            {
                Dic_MapDataCollect[_sequence][temp.key].Pass--;
                if (garde > 0)
                {
                    Dic_MapDataCollect[_sequence][temp.key].Pass = Math.Abs(Dic_MapDataCollect[_sequence][temp.key].Pass);
                }
            }
            // Same sign rule as Pass, but the flip needs a play graded exactly 3. Once the counter
            // is positive it no longer changes.
            if (Dic_MapDataCollect[_sequence][temp.key].ThreeStarPass <= 0)
            {
                Dic_MapDataCollect[_sequence][temp.key].ThreeStarPass--;
                if (garde == 3)
                {
                    Dic_MapDataCollect[_sequence][temp.key].ThreeStarPass = Math.Abs(Dic_MapDataCollect[_sequence][temp.key].ThreeStarPass);
                }

            }
            if (Dic_MapDataCollect[_sequence][temp.key].PerfectStarPass <= 0)
            {
                Dic_MapDataCollect[_sequence][temp.key].PerfectStarPass--;
                if (garde == 4)
                {
                    Dic_MapDataCollect[_sequence][temp.key].PerfectStarPass = Math.Abs(Dic_MapDataCollect[_sequence][temp.key].PerfectStarPass);
                }
            }
            // The grade only rises. On each rise the star total is recomputed over all records and
            // saved under GA-SatrAllCount.
            if (garde > Dic_MapDataCollect[_sequence][temp.key].Garde)
            {
                Dic_MapDataCollect[_sequence][temp.key].Garde = garde;
                PlayerPrefs.SetInt("GA-SatrAllCount", GetAllStarCount());
                PlayerPrefs.Save();
            }

            SaveMapDataCollect(temp.key, Dic_MapDataCollect[_sequence][temp.key]);
        }
    }
    /// <summary>
    /// With null, creates a zeroed record and writes zeros to all five keys, which unlocks the map
    /// in PlayerPrefs. Otherwise it writes the given record. Either way it returns the record and
    /// calls no PlayerPrefs.Save.
    /// </summary>
    static MapDataCollect SaveMapDataCollect(string mapKey, MapDataCollect mdc = null)
    {
        if (mdc == null)
        {
            mdc = new MapDataCollect(0, 0, 0, 0, 0);
            PlayerPrefs.SetInt(mapKey, 0);
            PlayerPrefs.SetInt("PlayCount_" + mapKey, 0);
            PlayerPrefs.SetInt("Pass_" + mapKey, 0);
            PlayerPrefs.SetInt("ThreeStarPass_" + mapKey, 0);
            PlayerPrefs.SetInt("PerfectStarPass_" + mapKey, 0);
        }
        else
        {
            PlayerPrefs.SetInt(mapKey, mdc.Garde);
            PlayerPrefs.SetInt("PlayCount_" + mapKey, mdc.PlayCount);
            PlayerPrefs.SetInt("Pass_" + mapKey, mdc.Pass);
            PlayerPrefs.SetInt("ThreeStarPass_" + mapKey, mdc.ThreeStarPass);
            PlayerPrefs.SetInt("PerfectStarPass_" + mapKey, mdc.PerfectStarPass);
        }
        return mdc;
    }
    /// <summary>
    /// 获取地图归档等级
    /// </summary>
    /// <param name="mapKey"></param>
    /// <param name="_sequence"></param>
    /// <returns></returns>
    public static int GetGarde(string mapKey, int _sequence)
    {
        if (Dic_MapDataCollect.ContainsKey(_sequence))
        {
            if (Dic_MapDataCollect[_sequence].ContainsKey(mapKey))
            {
                return Dic_MapDataCollect[_sequence][mapKey].Garde;
            }
        }
        return -1;
    }
    /// <summary>
    /// 获取所有地图获得的星星数量
    /// </summary>
    /// <returns></returns>
    public static int GetAllStarCount()
    {
        int _starCount = 0;
        foreach (Dictionary<string, MapDataCollect> temps in Dic_MapDataCollect.Values)
        {
            foreach (MapDataCollect temp in temps.Values)
            {
                if (temp.Garde > 0)
                {
                    // A perfect grade of 4 counts as 3 stars. For example, grades 2, 4 and 0 give
                    // 5 stars.
                    _starCount += ((temp.Garde == 4) ? temp.Garde - 1 : temp.Garde);
                }
            }
        }
        return _starCount;
    }
    /// <summary>
    /// 获取所有地图获得的皇冠数量
    /// </summary>
    /// <returns></returns>
    public static int GetAllCrownCount()
    {
        int _crownCount = 0;
        foreach (Dictionary<string, MapDataCollect> temps in Dic_MapDataCollect.Values)
        {
            foreach (MapDataCollect temp in temps.Values)
            {
                if (temp.Garde == 4)
                {
                    _crownCount += 1;
                }
            }
        }
        // Adds one crown for each jigsaw whose progress equals its ModuleMapCount. Indexing the
        // template dictionary throws KeyNotFoundException if a record has no template.
        foreach (string key in Dic_JigsawDataCollect.Keys)
        {
            JigaswTemplate temp = Dic_JigaswTemplate[key];
            JigsawDataCollect temps = Dic_JigsawDataCollect[key];
            if (temps.Plan == temp.ModuleMapCount)
            {
                _crownCount += 1;
            }
        }
        return _crownCount;
    }

    public static bool GetReceiveAwardTips(MapTemplate temp)
    {
        // True while this map's one-time hint award (source 2) has not been claimed.
        return PlayerPrefs.GetInt("GA-Award" + temp.key, 0) == 0;
    }

    /// <summary>
    /// Spends one stored hint when at least one is available, tracking the remaining count.
    /// Otherwise it returns false and changes nothing.
    /// </summary>
    public static bool UseReceiveAwardTips(MapTemplate temp)
    {
        if (AwardTipsTimes >= 1)
        {
            AwardTipsTimes--;
            MT.Track("useHint", 1, temp.key, AwardTipsTimes);
            return true;
        }
        return false;
    }

    public static bool SaveReceiveAwardTips(MapTemplate temp, int times, int from)
    {
        // Sources 1 and 3 always add hints and are tracked. Source 2 adds hints at most once per
        // map, using the GA-Award flag. Any other source adds nothing and returns false.
        if (from == 1 || from == 3)
        {
            AwardTipsTimes = AwardTipsTimes + times;
            MT.Track("getHint", times, from, AwardTipsTimes);
            return true;
        }
        else if (from == 2)
        {
            if (PlayerPrefs.GetInt("GA-Award" + temp.key, 0) == 0)
            {
                PlayerPrefs.SetInt("GA-Award" + temp.key, 1);
                AwardTipsTimes = AwardTipsTimes + times;
                return true;
            }
            return false;
        }
        return false;
    }

    private static int sAwardTipsTimes = 0;
    /// <summary>
    /// The setter writes to PlayerPrefs without calling Save. InitInfo loads the field directly,
    /// bypassing this setter.
    /// </summary>
    public static int AwardTipsTimes
    {
        get
        {
            return sAwardTipsTimes;
        }
        set
        {
            sAwardTipsTimes = value;
            PlayerPrefs.SetInt("GA-AwardTipsTimes", sAwardTipsTimes);
        }
    }
    /// <summary>
    /// 获取游戏最新地图Key
    /// </summary>
    /// <returns></returns>
    public static int GetNowLevelKey()
    {
        int _sequence = -1;
        int _key = -1;
        foreach (int key in Dic_MapDataCollect.Keys)
        {
            if (key > _sequence)
            {
                _sequence = key;
            }
        }
        foreach (string k in Dic_MapDataCollect[_sequence].Keys)
        {
            int temp = int.Parse(k);
            if (temp > _key)
            {
                _key = temp;
            }
        }
        return _key;
    }

    /// <summary>
    /// Returns, as a string, the highest map key in the highest listed sequence that has records,
    /// or "-1" if none of them has records. For example, ["2","5","3"] with only 2 and 3 present
    /// looks in sequence 3.
    /// </summary>
    public static string GetGroupMaxLevelKey(string[] _sequences)
    {
        int _sequence = -1;
        int _key = -1;
        for (int i = 0; i < _sequences.Length; i++)
        {
            int temp = int.Parse(_sequences[i]);
            if (temp > _sequence && Dic_MapDataCollect.ContainsKey(temp))
            {
                _sequence = temp;
            }
        }
        if (Dic_MapDataCollect.ContainsKey(_sequence))
        {
            foreach (string k in Dic_MapDataCollect[_sequence].Keys)
            {
                int temp = int.Parse(k);
                if (temp > _key)
                {
                    _key = temp;
                }
            }
        }

        return _key.ToString();
    }

    /// <summary>
    /// 系列通关地图数据
    /// </summary>
    /// <returns></returns>
    public static string GetAllGroupMaxPassLevel()
    {
        string _passLevels = string.Empty;
        int _index = 0;

        foreach (string key in Dic_GroupMaxPassLevel.Keys)
        {
            _index++;
            if (_index == Dic_GroupMaxPassLevel.Count)
            {
                _passLevels += Dic_GroupMaxPassLevel[key];
            }
            else
            {
                _passLevels += Dic_GroupMaxPassLevel[key];
                _passLevels += ";";
            }
        }
        return _passLevels;
    }

    /// <summary>
    /// 获取地图星星数据
    /// </summary>
    /// <param name="mapKey"></param>
    /// <returns></returns>
    public static MapDataCollect GetMapDataCollect(string mapKey, int _sequence)
    {
        if (Dic_MapDataCollect.ContainsKey(_sequence))
        {
            if (Dic_MapDataCollect[_sequence].ContainsKey(mapKey))
            {
                return Dic_MapDataCollect[_sequence][mapKey];
            }
        }
        return null;
    }

    /// <summary>
    /// 获取地图模板(返回Null代表列表超出或者没用解锁)
    /// </summary>
    /// <param name="temp">当前地图模板</param>
    /// <returns></returns>
    public static MapTemplate GetNextMapTemp(MapTemplate temp)
    {
        int nextIndex = int.Parse(temp.key) + 1;
        MapTemplate tempTemp = null;
        for (int i = temp.Sequence; i < Dic_AllMapTemp.Count; i++)
        {
            tempTemp = Dic_AllMapTemp[i].Find((MapTemplate render) =>
            {
                return int.Parse(render.key) == nextIndex;
            });
            if (tempTemp != null)
            {
                break;
            }
        }
        return tempTemp;
    }

    /// <summary>
    /// Returns null when the next key is missing (logging an error) or when its template is a
    /// placeholder.
    /// </summary>
    public static JigaswTemplate GetNextJigaswTemp(JigaswTemplate temp)
    {
        int nextIndex = int.Parse(temp.key) + 1;
        JigaswTemplate tempTemp = null;
        if (Dic_JigaswTemplate.ContainsKey(nextIndex.ToString()))
        {
            if (Dic_JigaswTemplate[nextIndex.ToString()].IsNull)
            {
                return tempTemp;
            }
            tempTemp = Dic_JigaswTemplate[nextIndex.ToString()];
        }
        else
        {
            Debug.LogError("超出或者未找到");
        }

        return tempTemp;
    }

    /// <summary>
    /// Unlike the overload above, this returns placeholder templates too. It passes the next key
    /// out through nextMap so callers can save under that key even when no real template exists.
    /// </summary>
    public static JigaswTemplate GetNextJigaswTemp(JigaswTemplate temp, ref string nextMap)
    {
        int nextIndex = int.Parse(temp.key) + 1;
        nextMap = nextIndex.ToString();
        JigaswTemplate tempTemp = null;
        if (Dic_JigaswTemplate.ContainsKey(nextIndex.ToString()))
        {
            tempTemp = Dic_JigaswTemplate[nextIndex.ToString()];
        }
        else
        {
            Debug.LogError("超出或者未找到");
        }

        return tempTemp;
    }

    /// <summary>
    /// Counts maps with a grade above 0, across all sequences.
    /// </summary>
    public static int GetPassLevelCount()
    {
        int _passCount = 0;
        foreach (Dictionary<string, MapDataCollect> temps in Dic_MapDataCollect.Values)
        {
            foreach (MapDataCollect temp in temps.Values)
            {
                if (temp.Garde > 0)
                {
                    _passCount += 1;
                }
            }
        }
        return _passCount;
    }

    public static int GetPassLevelCount(int _sequence)
    {
        int _passCount = 0;
        if (Dic_MapDataCollect.ContainsKey(_sequence))
        {
            foreach (MapDataCollect temp in Dic_MapDataCollect[_sequence].Values)
            {
                if (temp.Garde > 0)
                {
                    _passCount += 1;
                }
            }
        }

        return _passCount;
    }

    /// <summary>
    /// Keys already served in the current endless run, so GetMapEndlessTemp avoids repeats until it
    /// resets the list.
    /// </summary>
    private static List<string> mLis_OldTempKey = new List<string>();

    /// <summary>
    /// 获取无尽模板
    /// </summary>
    /// <param name="level">当前无尽关卡</param>
    /// <returns></returns>
    public static MapTemplate GetMapEndlessTemp(int level)
    {
        if (level < levelrecord)
        {
            mLis_OldTempKey.Clear();
        }
        levelrecord = level;

        // Every 10 levels widen the sequence range, capped at the last sequence. For example,
        // level 25 with 5 sequences gives an index of 2, so Random.Range picks sequence 0 or 1.
        // Below level 10 the range is empty, and Random.Range returns 0.
        int _index = level / 10 >= Dic_AllMapTemp.Count ? Dic_AllMapTemp.Count - 1 : level / 10;

        int _sequence = UnityEngine.Random.Range(0, _index);
        List<MapTemplate> _mapTemp = Dic_AllMapTemp[_sequence];
        for (int i = 0; i < _mapTemp.Count; i++) {
            // The int overload of Random.Range excludes the upper bound, so any template in the
            // list can be chosen here. The loop makes Count random tries rather than
            // visiting each template once, so it can fall through while unused templates remain.
            int _rand = UnityEngine.Random.Range(0, _mapTemp.Count);
            if (!mLis_OldTempKey.Contains(_mapTemp[_rand].key)) {
                mLis_OldTempKey.Add(_mapTemp[_rand].key);
                return _mapTemp[_rand];
            }
        }
        // When the random tries only hit served keys, the list is cleared and the call repeats, so
        // the first try afterwards finds an unused key.
        mLis_OldTempKey.Clear();
        return GetMapEndlessTemp(level);
    }

    static int levelrecord = 0;

    private static MapTemplate sNowMapTemplate;
    public static MapTemplate NowMapTemplate
    {
        get
        {
            return sNowMapTemplate;
        }
        set
        {
            sNowMapTemplate = value;
        }
    }
    /// <summary>
    /// 获取拼图通关数
    /// </summary>
    /// <returns></returns>
    public static int GetJigsawPassLevelCount()
    {
        int _passCount = 0;
        foreach (JigsawDataCollect temps in Dic_JigsawDataCollect.Values)
        {
            if (temps.Pass > 0)
            {
                _passCount += 1;
            }
        }
        return _passCount;
    }

    /// <summary>
    /// 保存拼图数据
    /// </summary>
    public static void SaveJigsawGarde(JigaswTemplate temp, int plan)
    {
        if (Dic_JigsawDataCollect.ContainsKey(temp.key))
        {
            JigsawDataCollect _jdc = Dic_JigsawDataCollect[temp.key];
            if (plan == temp.ModuleMapCount && _jdc.Plan < temp.ModuleMapCount)
            {
                string nextMap = string.Empty;
                JigaswTemplate _nextTemp = GetNextJigaswTemp(temp, ref nextMap);
                if (_nextTemp != null)
                {
                    if (_nextTemp.IsNull)
                    {
                        SaveJigsawDataCollect(nextMap, null);
                    }
                    else
                    {
                        if (!Dic_JigsawDataCollect.ContainsKey(_nextTemp.key))
                        {
                            Dic_JigsawDataCollect.Add(_nextTemp.key, SaveJigsawDataCollect(_nextTemp.key, null));
                        }
                    }
                }
            }
            // Worked example: ModuleMapCount 4 and Plan 0. A play reaching 2 gives Pass -1 and
            // Plan 2. A play reaching 4 gives Pass -2, then 2 after the flip, and Plan 4; after
            // that, Pass stays fixed.
            _jdc.PlayCount++;

            if (_jdc.Plan < temp.ModuleMapCount)//本次过关没有获得过奖励才记录通过倍数
            {
                _jdc.Pass--;
                if (plan == temp.ModuleMapCount)
                {
                    _jdc.Pass = Math.Abs(_jdc.Pass);
                }
            }
            if (_jdc.Plan < plan)
            {
                _jdc.Plan = plan;
            }
            SaveJigsawDataCollect(temp.key, _jdc);
        }
    }
    private static JigsawDataCollect SaveJigsawDataCollect(string mapKey, JigsawDataCollect mdc = null)
    {
        if (mdc == null)
        {
            mdc = new JigsawDataCollect(0, 0, 0);
            PlayerPrefs.SetInt("GA_Jigasw_" + mapKey, 0);
            PlayerPrefs.SetInt("GA_Jigasw_PlayCount_" + mapKey, 0);
            PlayerPrefs.SetInt("GA_Jigasw_Pass_" + mapKey, 0);
        }
        else
        {
            PlayerPrefs.SetInt("GA_Jigasw_" + mapKey, mdc.Plan);
            PlayerPrefs.SetInt("GA_Jigasw_PlayCount_" + mapKey, mdc.PlayCount);
            PlayerPrefs.SetInt("GA_Jigasw_Pass_" + mapKey, mdc.Pass);
        }
        return mdc;
    }

    /// <summary>
    /// 获取拼图进度
    /// </summary>
    /// <param name="mapKey"></param>
    /// <returns></returns>
    public static int GetJigsawGarde(string mapKey)
    {
        // Returns -1 when the puzzle has no record, meaning it is locked.
        if (Dic_JigsawDataCollect.ContainsKey(mapKey))
        {       
                return Dic_JigsawDataCollect[mapKey].Plan;
        }
        return -1;
    }
    /// <summary>
    /// 获取游戏最新地图Key
    /// </summary>
    /// <returns></returns>
    public static int GetJigsawNowLevelKey()
    {
        // Returns the highest key parsed as an int, or -1 when there are no records.
        int _key = -1;
        foreach (string key in Dic_JigsawDataCollect.Keys)
        {
            int temp = int.Parse(key);
            if (temp > _key)
            {
                _key = temp;
            }
        }
        return _key;
    }

    #endregion

    #region ABTest
    static string abtype = string.Empty;

	/// <summary>
	/// The PlayerPrefs key that ABTYPE checks; a stored 0 (or no value) selects group "b".
	/// </summary>
	public const string ABTESTSIGN = "A_BTEST1.2.1";

    public static string ABTYPE
    {
        get
        {
            // The group is chosen once and cached. Later reads return the cached value until the
            // setter replaces it.
            if (abtype != string.Empty)
            {
                return abtype;
            }

            if (IsAuditPackage() || IsDomesticAdChannel())
            {
                abtype = "a";
                ABconfVersion = "1210";
            }
            else
            {
                if (PlayerPrefs.GetInt(ABTESTSIGN, 0) == 0)
                {
                    abtype = "b";
                    ABconfVersion = "1211";//本地AB测试配置版本号后四位
                }
                else
                {
                    abtype = "a";
                    ABconfVersion = "1210";//本地AB测试配置版本号后四位
                }
            }
            Debug.Log("------------------------------ABconfVersion=" + ABconfVersion);

            // The ABTYPE getter is the only place shown that sets confVersion, to the same value
            // as ABconfVersion. The setter changes neither version string.
            confVersion = ABconfVersion;
            return abtype;
        }
        set
        {
            abtype = value;
        }
    }

    public static string ABconfVersion = string.Empty;

    public static string confVersion = string.Empty;

    /// <summary>
    /// Reading ABTYPE here makes sure the group and version strings are chosen.
    /// </summary>
    public static void InitABTEST()
    {
        if (ABTYPE == "0")
        {
        }
    }
    #endregion
}
