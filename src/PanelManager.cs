using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 界面管理
/// </summary>
public class PanelManager
{
    /// <summary>
    /// Loads the scene. Scenes are not shipped, so what the game scene holds is made here: its Canvas.
    /// </summary>
    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
        new GameObject("Canvas", typeof(Canvas));
    }
}
