/// <summary>
/// 带一个布尔参数的回调
/// </summary>
public delegate void ED_Void_B(bool value);
