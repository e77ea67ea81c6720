/*
 * Setting SetJigaswTemplate shows the picture named by its IconName. GetTierParent returns the
 * child named by the tier number, so tier 2 finds the child "2".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拼图大图：显示图片，拼块按层级放在以层级命名的子节点下
/// </summary>
public class JigaswIcon : MonoBehaviour
{
    public JigaswTemplate SetJigaswTemplate
    {
        set
        {
            gameObject.GetComponent<RawImage>().texture = Common_Locality.GetJigaswTexture(value.IconName);
        }
    }

    public Transform GetTierParent(int tier)
    {
        return WJUtils.FindComponent<RectTransform>(gameObject, tier.ToString());
    }
}
