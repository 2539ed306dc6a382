/*
 * Runs the example. Main resets EngineHost and registers every asset. It then either runs the shop
 * or plays one offline battle, returning 0 when the battle ends with an end screen and 1
 * otherwise. PlayBattle loads the gameplay scene and steps the engine in 1/30 s frames. While
 * fighting, it steers the camera toward the nearest enemy by simulating a mouse drag, and it
 * prints state changes, new kill-feed entries and the HUD. After the loop it reports the end
 * screen's result text and the saved statistics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the assets and scenes, then plays a battle or opens the premium shop.
/// </summary>
public static class Program
{
    public const int sOfflineShips = 5;
    /// <summary>
    /// Converts each degree of angle between the camera and its target into 3 pixels of pointer
    /// movement.
    /// </summary>
    private const float sDragPixelsPerDegree = 3f;

    /// <summary>
    /// Kept between calls so each drag step adds to the previous pointer position.
    /// </summary>
    private static Vector2 sMousePosition;

    public static int Main(string[] args)
    {
        EngineHost.Reset();
        ExampleAssets.RegisterAll();
        if (args.Length > 0 && args[0] == "shop")
        {
            ShopSceneBuilder.Run();
            return 0;
        }
        return PlayBattle() ? 0 : 1;
    }

    /// <summary>
    /// Prepares the offline ships as the menu does and loads the gameplay scene.
    /// </summary>
    public static void StartBattle()
    {
        GamePlaySceneController.InitNextOfflineShips(sOfflineShips, PlayerShipsState.Instance.GetCurrentInUseShip());
        SceneManager.LoadScene(Scenes.GAME_PLAY_SCENE);
    }

    private static bool PlayBattle()
    {
        StartBattle();
        GamePlaySceneController game = GamePlaySceneController.Instance;
        GamePlayState state = game.GetGamePlayState();
        HashSet<GamePlayFragMessage> feed = new HashSet<GamePlayFragMessage>();
        float endTime = -1;
        Console.WriteLine("Battle: state " + state);
        // At 1/30 s per frame, the cap of 60000 frames is 2000 simulated seconds. The loop
        // normally leaves much earlier, 1.5 s after Victory or Defeat first appears.
        for (int frame = 0; frame < 60 * 1000; frame++)
        {
            Ship player = GamePlayShipsManager.Instance.GetPlayerShip();
            // Unity's object-to-bool conversion treats a missing or destroyed player as false,
            // giving no enemy and so no camera drag on that frame.
            Ship enemy = player ? player.GetNearestEnemy(null) : null;
            if (state == GamePlayState.Fighting && enemy)
            {
                DragCameraToward(enemy.transform.position + Vector3.up * 2);
            }
            EngineHost.RunFrame(1f / 30f);
            if (game.GetGamePlayState() != state)
            {
                state = game.GetGamePlayState();
                Console.WriteLine("[" + Time.time.ToString("0.0") + " s] state " + state);
            }
            // feed.Add returns false for a message already printed, so each frag message is
            // printed once while it stays under the indicator.
            Transform fragsParent = GamePlayFragsIndicator.Instance.transform;
            foreach (Transform child in fragsParent)
            {
                GamePlayFragMessage message = child.GetComponent<GamePlayFragMessage>();
                if (feed.Add(message))
                    Console.WriteLine("[" + Time.time.ToString("0.0") + " s] feed: " + EngineHost.Get<Text>(message, "mKiller").text + " > " + EngineHost.Get<Text>(message, "mKilled").text);
            }
            // Every 900 frames is every 30 simulated seconds, starting with frame 0.
            if (frame % 900 == 0)
            {
                PrintHud();
            }
            // endTime is set only once, at the first frame in Victory or Defeat, so later state
            // changes do not move the exit time.
            if (endTime < 0 && (state == GamePlayState.Victory || state == GamePlayState.Defeat))
            {
                endTime = Time.time;
            }
            if (endTime >= 0 && Time.time > endTime + 1.5f)
            {
                break;
            }
        }
        PrintHud();
        RectTransform endParent = EngineHost.Get<RectTransform>(game, "mLevelEndParent");
        // The end screen is looked for as the first child of mLevelEndParent. With no children,
        // end stays null.
        LevelEndScreenController end = endParent.childCount > 0 ? endParent.GetChild(0).GetComponent<LevelEndScreenController>() : null;
        Console.WriteLine("End screen: " + (end ? EngineHost.Get<Text>(end, "mResult").text : "none"));
        string saved = "";
        foreach (string field in new[] { "StatisticsSkill.mKills", "StatisticsSkill.mDamage", "StatisticsSkill.mTime", "StatisticsSkill.mDeaths",
            "StatisticsTeamPlay.mVictories", "StatisticsTeamPlay.mDefeats", "StatisticsMainGuns.mHits", "StatisticsTorpedoes.mHits" })
        {
            // Each entry is "category.key", split at the dot for SaveKeys.GetStatistics, with 0
            // passed as the fallback value.
            string[] parts = field.Split('.');
            saved += " " + field + "=" + SavedData.Instance.GetInt(SaveKeys.GetStatistics(parts[0], parts[1]), 0);
        }
        Console.WriteLine("Saved statistics:" + saved);
        // The component converts to bool, so the battle counts as finished only when an end screen
        // was found.
        return end;
    }

    /// <summary>
    /// The player's hand on the mouse: holds the button down from the screen centre and drags the camera a step
    /// toward the point.
    /// </summary>
    public static void DragCameraToward(Vector3 point)
    {
        // When the left button is not held, the pointer restarts at the screen centre and the
        // button is pressed. Later calls keep dragging from the stored position.
        if (!Input.GetMouseButton(0))
        {
            sMousePosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            EngineHost.SetMouseButton(0, true);
        }
        Transform camera = GamePlayGlobalData.Instance.GetWorldCamera().transform;
        Vector3 look = Quaternion.LookRotation(point - camera.position).eulerAngles;
        // The yaw gap moves the pointer along x and the negated pitch gap moves it along y, each
        // degree worth sDragPixelsPerDegree pixels, so a 10-degree yaw gap moves it 30 pixels.
        // Pitch is negated because screen y grows upward, while a larger x Euler angle tilts a
        // Unity camera further down.
        sMousePosition += new Vector2(MyMath.GetLookAngle(camera.eulerAngles.y, look.y), -MyMath.GetLookAngle(camera.eulerAngles.x, look.x)) * sDragPixelsPerDegree;
        EngineHost.SetMousePosition(sMousePosition);
    }

    private static void PrintHud()
    {
        // Reads the text of GameInfo's timer, team size, damage and kills labels.
        GamePlayGameInfo info = GamePlayGameInfo.Instance;
        Console.WriteLine("[" + Time.time.ToString("0.0") + " s] HUD: time " + EngineHost.Get<Text>(info, "mTimer").text
            + ", ships " + EngineHost.Get<Text>(info, "mPlayerTeamSize").text + " vs " + EngineHost.Get<Text>(info, "mEnemyTeamSize").text
            + ", damage " + EngineHost.Get<Text>(info, "mDamage").text + ", kills " + EngineHost.Get<Text>(info, "mKills").text);
    }
}
