using System.Collections;
using UnityEngine;

/// <summary>
/// Singleton that loads the game's scenes, optionally with a loading screen in between.
/// </summary>
[AddComponentMenu("TordeRel/ScreenController")]
public class ScreenController : SingletonMonoBehaviour<ScreenController>
{
    private string _currentScene;

    public void LoadScene(string sceneName)
    {
        _currentScene = sceneName;
        Application.LoadLevel(sceneName);
    }

    /// <summary>
    /// Shows the loading scene at once and loads the scene itself on the next frame.
    /// </summary>
    public void LoadSceneWithLoadingScene(string loadingSceneName, string sceneName)
    {
        LoadScene(loadingSceneName);
        StartCoroutine(_LoadSceneNextFrame(sceneName));
    }

    private IEnumerator _LoadSceneNextFrame(string sceneName)
    {
        yield return null;
        LoadScene(sceneName);
    }

    /// <summary>
    /// The scene loaded last, or null before any load.
    /// </summary>
    public string GetCurrentScene()
    {
        return _currentScene;
    }
}
