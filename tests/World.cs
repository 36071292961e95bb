using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A clean world for each test: the example's build, a fresh data folder, a scene loaded and started.
/// </summary>
static class World
{
    public static void Load(string scene)
    {
        Player.Reset();
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Player.Frame();
        Player.Frame();
    }

    public static GameObject Named(string name)
    {
        GameObject Search(Transform t) =>
            t.gameObject.name == name ? t.gameObject : t.Cast<Transform>().Select(Search).FirstOrDefault(g => g != null);
        return Player.Roots.Select(g => Search(g.transform)).FirstOrDefault(g => g != null);
    }

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
}
