/*
 * Loads textures by name from three Resources folders, one per method: GetTexture("a") loads
 * Texture/Map/a. Resources.Load returns null when no asset is at that path.
 */
using UnityEngine;

/// <summary>
/// 本地化贴图
/// </summary>
public class Common_Locality
{
    public static Texture GetTexture(string name)
    {
        return Resources.Load<Texture>("Texture/Map/" + name);
    }

    public static Texture GetOtherTexture(string name)
    {
        return Resources.Load<Texture>("Texture/Other/" + name);
    }

    public static Texture GetJigaswTexture(string name)
    {
        return Resources.Load<Texture>("Texture/Jigasw/" + name);
    }
}
