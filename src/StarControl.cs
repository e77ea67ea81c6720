using UnityEngine;

/// <summary>
/// 星级显示：star_01 到 star_03 点亮前 n 颗
/// </summary>
public class StarControl : MonoBehaviour
{
    public void SetStarCount(int count)
    {
        for (int i = 1; i <= 3; i++)
        {
            WJUtils.FindGameObjectByName(gameObject, "star_0" + i).SetActive(i <= count);
        }
    }
}
