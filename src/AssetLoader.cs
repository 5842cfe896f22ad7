using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a game's scene next to the main one and hands the scene's root object to
/// onDownloadSuccess, which places it in the main Canvas and starts the game.
/// </summary>
public class AssetLoader : MonoBehaviour
{
    public static AssetLoader Instance;

    public Action<GameObject> onDownloadSuccess;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The bundle names the game's package; its scene is loaded additively, so the main scene,
    /// the connection and the header stay. Nothing is raised when the scene cannot be loaded or
    /// holds no object.
    /// </summary>
    public IEnumerator DownloadAsset(string bundle, string scene)
    {
        Debug.Log("Loading " + scene + " from " + bundle);
        AsyncOperation load = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
        if (load == null)
        {
            Debug.LogError("Scene " + scene + " could not be loaded");
            yield break;
        }
        while (!load.isDone)
        {
            yield return null;
        }

        Scene loaded = SceneManager.GetSceneByName(scene);
        if (!loaded.isLoaded)
        {
            Debug.LogError("Scene " + scene + " is not loaded");
            yield break;
        }
        GameObject[] roots = loaded.GetRootGameObjects();
        if (roots.Length == 0)
        {
            Debug.LogError("Scene " + scene + " has no root object");
            yield break;
        }
        if (onDownloadSuccess != null)
        {
            onDownloadSuccess(roots[0]);
        }
    }
}
