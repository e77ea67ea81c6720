/*
 * Loads a sprite from Resources at UI/Atlas/type/name, giving null when absent.
 */
using UnityEngine;

/// <summary>
/// 图集
/// </summary>
public class UGUIAtlas
{
    public enum AtlasType
    {
        Game,
    }

    public static Sprite GetSprite(AtlasType type, string name)
    {
        return Resources.Load<Sprite>("UI/Atlas/" + type + "/" + name);
    }
}
