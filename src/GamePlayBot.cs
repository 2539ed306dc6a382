using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Drives a bot ship: torpedoes through GamePlayBotTorpedoes, each reloaded gun at the nearest
/// enemy it can hit, and sailing along path finder routes to a random point near the nearest enemy.
/// </summary>
public class GamePlayBot : MonoBehaviour {

    private const float sRouteInterval = 10f;
    private const float sPointNearEnemyHalfSize = 300f;
    private const float sArrivedDistance = 50f;
    private const int sStraightPoints = 5;
    private const float sFullSpeedAngle = 20f;
    private const float sLandAheadDistance = 40f;
    private const float sTurnWidth = 100f;
    private const float sOpenWaterDistance = 200f;
    private const int sStartSearchSteps = 80;
    private const float sStartSearchStep = 20f;

    private Ship mShip;
    private GamePlayBotTorpedoes mTorpedoes;
    private List<TurretInstance> mMainGuns;
    private List<TurretInstance> mSecondGuns;
    private MapPathFinderRoute mRoute;
    private float mNextRouteTime;

    private void Start() {
        mShip = GetComponent<Ship>();
        mTorpedoes = new GamePlayBotTorpedoes(mShip, GamePlayShipsManager.Instance.GetBotLevel());
        mMainGuns = mShip.GetShipData().GetWeapons<TurretInstance>(ShipWeaponType.MainGun);
        mSecondGuns = mShip.GetShipData().GetWeapons<TurretInstance>(ShipWeaponType.SecondGun);
        mRoute = new MapPathFinderRoute();
    }

    private void Update() {
        if (mShip.GetState() != ShipState.Fighting || !GamePlayStateMethods.BattleGoesOn(GamePlaySceneController.Instance.GetGamePlayState())) {
            return;
        }
        mTorpedoes.ManualUpdate();
        mShip.FireAtNearestEnemies(mMainGuns);
        mShip.FireAtNearestEnemies(mSecondGuns);
        Sail();
    }

    private void Sail() {
        if (Time.time >= mNextRouteTime) {
            mNextRouteTime = Time.time + sRouteInterval;
            PlanRoute();
        }
        if (mRoute.PointsCount() == 0) {
            mShip.SetSpeedPosition(0);
            mShip.SetTurnDirection(0);
            return;
        }
        Vector3 position = transform.position;
        mRoute.UpdateCurrentPoint(position);
        int last = mRoute.PointsCount() - 1;
        int next = Mathf.Min(mRoute.GetCurrentPoint() + 1, last);
        Vector3 point = mRoute.GetPoint(next);
        point.y = position.y;
        if (next == last && Vector3.Distance(position, point) < sArrivedDistance) {
            mRoute.Clear();
            mNextRouteTime = Time.time;
            return;
        }
        // A route may cut the corner of a blocked cell: the ship keeps to its current point until the
        // straight way to the next one is open water.
        MapPathFinder pathFinder = MapsManager.Instance.GetCurrentMapInstance().GetMapPathFinder();
        if (!pathFinder.IsPositionValid(Vector3.Lerp(position, point, 0.5f))) {
            point = mRoute.GetPoint(mRoute.GetCurrentPoint());
        }
        float angle = MyMath.GetLookAngle(transform.eulerAngles.y, Quaternion.LookRotation(point - position, Vector3.up).eulerAngles.y);
        // Turn direction 1 is to the left (negative yaw), -1 to the right. Turning back, the ship goes
        // round on the side away from land.
        int turn = Mathf.Abs(angle) < 5 ? 0 : (angle > 0 ? -1 : 1);
        if (Mathf.Abs(angle) > 90 && !pathFinder.IsPositionValid(position - transform.right * turn * sTurnWidth)) {
            turn = -turn;
        }
        mShip.SetTurnDirection(turn);
        // A turn at full speed is far wider than a route cell: full speed only on course while the
        // route runs straight far enough ahead to slow down before its next turn.
        bool straight = Mathf.Abs(angle) < sFullSpeedAngle;
        for (int i = next + 1; i <= Mathf.Min(next + sStraightPoints, last); i++) {
            straight &= mRoute.GetPoint(i) - mRoute.GetPoint(i - 1) == mRoute.GetPoint(next) - mRoute.GetPoint(next - 1);
        }
        // Full speed only in open water; with land close ahead the ship backs off while it turns.
        for (int side = -1; side <= 1; side++) {
            straight &= pathFinder.IsPositionValid(position + Quaternion.Euler(0, side * 90, 0) * transform.forward * sOpenWaterDistance);
        }
        mShip.SetSpeedPosition(!pathFinder.IsPositionValid(position + transform.forward * sLandAheadDistance) ? -1 : (straight ? 3 : 1));
    }

    private void PlanRoute() {
        mRoute.Clear();
        Ship enemy = mShip.GetNearestEnemy(null);
        MapPathFinder pathFinder = MapsManager.Instance.GetCurrentMapInstance().GetMapPathFinder();
        Vector3 point;
        // A route from a blocked cell may run across land, so it starts from the nearest open water.
        Vector3 start = transform.position;
        for (int i = 0; !pathFinder.IsPositionValid(start) && i < sStartSearchSteps; i++) {
            start = transform.position + Quaternion.Euler(0, i * 45, 0) * Vector3.forward * (i / 8 + 1) * sStartSearchStep;
        }
        if (enemy && pathFinder.GetRandomPointInSquare(enemy.transform.position, sPointNearEnemyHalfSize, out point)) {
            pathFinder.GetRoute(start, point, mRoute);
        }
    }

}
