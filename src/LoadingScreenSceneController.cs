/// <summary>Keeps the scene the loading screen loads next; entering gameplay clears it.</summary>
public static class LoadingScreenSceneController
{
    private static string sNextSceneToLoad;

    public static void SetNextSceneToLoad(string scene)
    {
        sNextSceneToLoad = scene;
    }

    public static void OnGamePlayEntered()
    {
        sNextSceneToLoad = null;
    }
}
