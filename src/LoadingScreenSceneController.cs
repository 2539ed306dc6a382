/// <summary>Keeps the scene the loading screen loads next; entering gameplay clears it.</summary>
public static class LoadingScreenSceneController
{
    private static string sNextSceneToLoad;

    public static void SetNextSceneToLoad(string scene)
    {
        sNextSceneToLoad = scene;
    }

    /// <summary>The pending scene, or null when none.</summary>
    public static string GetNextSceneToLoad()
    {
        return sNextSceneToLoad;
    }

    public static void OnGamePlayEntered()
    {
        sNextSceneToLoad = null;
    }
}
