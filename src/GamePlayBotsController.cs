/*
 * Singleton MonoBehaviour whose Go method adds a GamePlayBot component to every ship flagged as a
 * bot.
 */
using UnityEngine;

public class GamePlayBotsController : MonoBehaviour {

    private static GamePlayBotsController sInstance;

    public static GamePlayBotsController Instance {
        get {
            return sInstance;
        }
    }

    private void Awake() {
        sInstance = this;
    }

    public void Go(bool lostConnection = false) {
        int shipsCount = GamePlayShipsManager.Instance.ShipsCount();
        for (int i = 0; i < shipsCount; i++) {
            Ship ship = GamePlayShipsManager.Instance.GetShip(i);
            if (ship.GetShipGamePlayData().IsBot()) {
                ship.gameObject.AddComponent<GamePlayBot>();
                // After a lost connection, each bot ship's shell count is set to 1000000 for each
                // shell type.
                if (lostConnection) {
                    ship.GetShipShellsManager().SetShellsCountForEachType(1000000);
                }
            }
        }
    }

}
