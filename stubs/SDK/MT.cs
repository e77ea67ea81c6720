// Stand-in for the maker's SDK: MT, the analytics. Each call prints one line with its arguments.
public static class MT
{
    public enum ADS_FAILED
    {
        None,
        NotReady,
        Slip,
        UserCancel,
        Cooldown,
    }

    public enum ADS_ACTION
    {
        show = 3,
        click = 4,
    }

    public enum ADS_LOC
    {
        Lev_WINCrownPlus = 9,
    }

    static int sLevel;

    public static int Level
    {
        get { return sLevel; }
        set
        {
            sLevel = value;
            SdkLog.Call("MT.Level", value);
        }
    }

    public static void Init(string gameId, string key)
    {
        SdkLog.Call("MT.Init", gameId, key);
    }

    public static void TriggerAppStartEvent()
    {
        SdkLog.Call("MT.TriggerAppStartEvent");
    }

    public static void Track(string eventName, params object[] args)
    {
        SdkLog.Call("MT.Track", eventName, string.Join(", ", args));
    }

    public static void TrackADS(int action, int location, ADS_FAILED failed)
    {
        SdkLog.Call("MT.TrackADS", action, location, failed);
    }

    public static void TrackADS(ADS_ACTION action, ADS_LOC location, ADS_FAILED failed)
    {
        TrackADS((int)action, (int)location, failed);
    }

    public static void TrackJigaswADS(int action, int location, string jigsaw, ADS_FAILED failed)
    {
        SdkLog.Call("MT.TrackJigaswADS", action, location, jigsaw, failed);
    }

    public static void LogCustomEvent(string eventName)
    {
        SdkLog.Call("MT.LogCustomEvent", eventName);
    }
}
