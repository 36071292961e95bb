/*
 * Switches scenes through an intermediate levelloader scene: LoadLevel stores the target, by name
 * or by index, in statics and loads that scene. The LevelLoader there first unloads unused assets
 * with a red bar. It then loads the target asynchronously with a green bar, raises OnLevelLoaded
 * and destroys itself.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class LevelLoader : MonoBehaviour
{
    public Image loadingBar;

    private static string nextSceneToLoad = string.Empty;
    private static int nextSceneToLoadIndex = -1;

    public static event Action OnLevelLoaded;

    /// <summary>
    /// Leaves the stored index as it is; a non-empty name always wins in LoadScene.
    /// </summary>
    public static void LoadLevel(string levelName)
    {
        nextSceneToLoad = levelName;
        SceneManager.LoadScene("levelloader");
    }

    public static void LoadLevel(int levelIndex)
    {
        // Clears the name so that LoadScene uses the index.
        nextSceneToLoad = string.Empty;
        nextSceneToLoadIndex = levelIndex;
        SceneManager.LoadScene("levelloader");
    }

    void Start()
    {
        StartCoroutine(UnloadAssets());
    }

    void UnloadAssetsComplete()
    {
        StartCoroutine(LoadScene());
    }

    void LoadSceneComplete()
    {
        if (OnLevelLoaded != null)
            OnLevelLoaded();
    }

    private IEnumerator UnloadAssets()
    {
        AsyncOperation unloadOperation = Resources.UnloadUnusedAssets();
        loadingBar.color = Color.red;

        // The do-while updates the bar at least once, after a frame, even if the operation is
        // already done.
        do
        {
            yield return new WaitForEndOfFrame();
            loadingBar.fillAmount = unloadOperation.progress;
        }
        while (!unloadOperation.isDone);

        UnloadAssetsComplete();
    }

    private IEnumerator LoadScene()
    {
        AsyncOperation loadOperation;
        if (!string.IsNullOrEmpty(nextSceneToLoad))
        {
            loadOperation = SceneManager.LoadSceneAsync(nextSceneToLoad);
        }
        else
        {
            loadOperation = SceneManager.LoadSceneAsync(nextSceneToLoadIndex);
        }

        loadingBar.color = Color.green;
        // The single-mode load unloads this scene; kept, the loader sees the load done and raises OnLevelLoaded.
        DontDestroyOnLoad(transform.root.gameObject);

        do
        {
            yield return new WaitForEndOfFrame();
            loadingBar.fillAmount = loadOperation.progress;
        }
        while (!loadOperation.isDone);

        LoadSceneComplete();
        // Destroyed after the event so the loader leaves nothing behind in the loaded scene.
        Destroy(transform.root.gameObject);
    }
}
