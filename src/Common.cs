/// <summary>
/// 公共方法
/// </summary>
public class Common
{
    //最近一次展示插屏广告的位置，用于广告事件统计
    public static int slastShowChartBoostLocation = 0;
}
