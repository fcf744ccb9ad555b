using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Changes the screens (scenes) of the game, optionally through a loading screen.
/// </summary>
[AddComponentMenu("TordeRel/GUI/ScreenController")]
public class ScreenController : SingletonMonoBehaviour<ScreenController>
{
    public bool isDebugLoggingStatus = false;

    /// <summary>
    /// Raised when the second scene of LoadSceneWithLoadingScene is loaded.
    /// </summary>
    public event EventHandler SecondSceneLoadedEvent;

    private string _currentScene;

    // Counts the loads, so that a load through the loading scene stops when another load starts.
    private int _loadCount;

    public virtual void LoadScene(string scene)
    {
        if (isDebugLoggingStatus)
        {
            Debug.Log("Loading scene " + scene);
        }

        _loadCount++;
        _currentScene = scene;
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Shows the first (loading) scene, then loads the second one.
    /// </summary>
    public virtual void LoadSceneWithLoadingScene(string first, string second)
    {
        if (isDebugLoggingStatus)
        {
            Debug.Log("Loading scene " + second + " through " + first);
        }

        _loadCount++;
        _currentScene = first;
        StartCoroutine(_LoadSceneWithLoadingScene(first, second, _loadCount));
    }

    /// <summary>
    /// The scene loaded through this controller, or null if the scene shown was not loaded through it.
    /// </summary>
    public string GetCurrentScene()
    {
        return _currentScene == SceneManager.GetActiveScene().name ? _currentScene : null;
    }

    private IEnumerator _LoadSceneWithLoadingScene(string first, string second, int load)
    {
        SceneManager.LoadScene(first);
        do
        {
            yield return null;
        } while (SceneManager.GetActiveScene().name != first && load == _loadCount);

        if (load != _loadCount)
        {
            yield break;
        }

        _currentScene = second;
        SceneManager.LoadScene(second);
        do
        {
            yield return null;
        } while (SceneManager.GetActiveScene().name != second && load == _loadCount);

        if (load == _loadCount && SecondSceneLoadedEvent != null)
        {
            SecondSceneLoadedEvent(this, EventArgs.Empty);
        }
    }
}
