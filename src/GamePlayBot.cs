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

    private Ship mShip;
    private GamePlayBotTorpedoes mTorpedoes;
    private List<TurretInstance> mMainGuns;
    private List<TurretInstance> mSecondGuns;
    private MapPathFinderRoute mRoute;
    private float mNextRouteTime;

    private void Start() {
        mShip = GetComponent<Ship>();
        mTorpedoes = new GamePlayBotTorpedoes(mShip, GamePlayShipsManager.Instance.GetBotLevel());
        mMainGuns = GetTurrets(ShipWeaponType.MainGun);
        mSecondGuns = GetTurrets(ShipWeaponType.SecondGun);
        mRoute = new MapPathFinderRoute();
    }

    private void Update() {
        if (mShip.GetState() != ShipState.Fighting || !GamePlayStateMethods.BattleGoesOn(GamePlaySceneController.Instance.GetGamePlayState())) {
            return;
        }
        mTorpedoes.ManualUpdate();
        FireGuns(mMainGuns, ShipWeaponType.MainGun);
        FireGuns(mSecondGuns, ShipWeaponType.SecondGun);
        Sail();
    }

    private List<TurretInstance> GetTurrets(ShipWeaponType weaponType) {
        List<TurretInstance> turrets = new List<TurretInstance>();
        ShipData data = mShip.GetShipData();
        for (int i = 0; i < data.WeaponClassOptionsCount(weaponType); i++) {
            ShipWeaponClassOptions classOptions = data.GetWeaponClassOptions(weaponType, i);
            for (int j = 0; j < classOptions.SpotsCount(); j++) {
                turrets.Add((TurretInstance)classOptions.GetSpot(j).GetCurretWeapon());
            }
        }
        return turrets;
    }

    private void FireGuns(List<TurretInstance> guns, ShipWeaponType weaponType) {
        for (int i = 0; i < guns.Count; i++) {
            if (guns[i].CanFire()) {
                Ship target = GetNearestEnemy(guns[i], weaponType);
                if (target) {
                    guns[i].Fire(target.transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Without a gun: the nearest fighting enemy to the ship; with one: the nearest it can hit.
    /// </summary>
    private Ship GetNearestEnemy(TurretInstance gun, ShipWeaponType weaponType) {
        GamePlayShipsManager shipsManager = GamePlayShipsManager.Instance;
        ShipTeam enemyTeam = ShipTeamMethods.GetOther(mShip.GetShipGamePlayData().GetTeam());
        Vector3 position = gun ? gun.transform.position : transform.position;
        Ship nearest = null;
        float minDistance = 0;
        for (int i = 0; i < shipsManager.TeamShipsCount(enemyTeam); i++) {
            Ship enemy = shipsManager.GetTeamShip(enemyTeam, i);
            float distance = Vector3.Distance(position, enemy.transform.position);
            if (enemy.GetState() == ShipState.Fighting && (!nearest || distance < minDistance) && (!gun || CanShoot(gun, weaponType, enemy))) {
                nearest = enemy;
                minDistance = distance;
            }
        }
        return nearest;
    }

    private bool CanShoot(TurretInstance gun, ShipWeaponType weaponType, Ship enemy) {
        if (weaponType == ShipWeaponType.MainGun) {
            return ProjectilesManager.Instance.ProjectileCanReachPosition(gun.transform.position, enemy.transform.position);
        }
        return ProjectilesManager.Instance.SecondaryCanShot(gun, mShip, enemy);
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
        float angle = MyMath.GetLookAngle(transform.eulerAngles.y, Quaternion.LookRotation(point - position, Vector3.up).eulerAngles.y);
        // Turn direction 1 is to the left (negative yaw), -1 to the right.
        mShip.SetTurnDirection(Mathf.Abs(angle) < 5 ? 0 : (angle > 0 ? -1 : 1));
        mShip.SetSpeedPosition(Mathf.Abs(angle) < 45 ? 3 : 1);
    }

    private void PlanRoute() {
        mRoute.Clear();
        Ship enemy = GetNearestEnemy(null, ShipWeaponType.MainGun);
        MapPathFinder pathFinder = MapsManager.Instance.GetCurrentMapInstance().GetMapPathFinder();
        Vector3 point;
        if (enemy && pathFinder.GetRandomPointInSquare(enemy.transform.position, sPointNearEnemyHalfSize, out point)) {
            pathFinder.GetRoute(transform.position, point, mRoute);
        }
    }

}
