using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts each test from a clean world, with the example's assets and scenes and an empty save folder.
/// </summary>
public static class TestScenes
{
    public static void Reset()
    {
        EngineHost.Reset();
        EngineHost.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        GamePlaySceneController.SetIsOnline(false);
        ExampleAssets.RegisterAll();
    }

    /// <summary>
    /// Loads the gameplay scene as the menu does and runs the frames until the battle is fighting.
    /// </summary>
    public static GamePlaySceneController StartBattle()
    {
        Reset();
        Program.StartBattle();
        EngineHost.RunFrames(3);
        return GamePlaySceneController.Instance;
    }

    public static void OpenShop()
    {
        Reset();
        SceneManager.LoadScene(Scenes.PREMIUM_SHOP_SCENE);
        EngineHost.RunFrames(2);
    }
}
