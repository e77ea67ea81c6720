/// <summary>
/// 带两个参数的回调
/// </summary>
public delegate void ED_2Param<T1, T2>(T1 param1, T2 param2);
