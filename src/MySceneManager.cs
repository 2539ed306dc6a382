using UnityEngine.SceneManagement;

/// <summary>Scene switching by name.</summary>
public static class MySceneManager
{
    public static string ActiveScene()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>Loads the scene, then calls back.</summary>
    public static void PushScene(string scene, System.Action onLoaded)
    {
        SceneManager.LoadScene(scene);
        onLoaded();
    }
}
