/*
 * Aims and fires a bot ship's torpedo launchers. The constructor records the enemy ships and every
 * torpedo spot once. After that, each ManualUpdate call reassigns each launcher the closest enemy
 * it can reach whenever the target-check time has passed, and fires at most one launcher per throw
 * window. mTargets holds each launcher's target at the same index that mLaunchers holds the
 * launcher, so the two lists must stay in step. The difficulty level sets how often targets are
 * rechecked, how much random error is added to the aim angle, and how long the bot waits between
 * throws.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayBotTorpedoes {

    private Ship mShip;

    private GamePlayBotDifficultyLevel mBotLevel;

    /// <summary>
    /// Filled once in the constructor; ships that stopped fighting stay in the list and are skipped
    /// by the state checks.
    /// </summary>
    private List<Ship> mEnemies;

    /// <summary>
    /// Parallel to mTargets: the launcher at index i fires at mTargets[i].
    /// </summary>
    private List<TorpedoInstance> mLaunchers;

    /// <summary>
    /// Seconds between target rechecks: 8, 4, 2 or 0.5 from NotSet to Pro.
    /// </summary>
    private float mTargetCheckInterval;

    private float mNextTargetCheckTime;

    /// <summary>
    /// Shared by all launchers, so one throw delays every launcher; it starts at 0, so the first
    /// throw can come as soon as a target is valid.
    /// </summary>
    private float mNextThrowTime;

    /// <summary>
    /// A null entry means that launcher has no target until the next recheck.
    /// </summary>
    private List<Ship> mTargets;

    public GamePlayBotTorpedoes(Ship ship, GamePlayBotDifficultyLevel botLevel) {
        mShip = ship;
        mBotLevel = botLevel;
        // Every bot throw uses the narrow spread, since it is the manager's active type passed to
        // Throw in ManualUpdate.
        mShip.GetShipTorpedoesManager().SetActiveSpreadType(TorpedoSpreadType.Narrow);
        mEnemies = new List<Ship>();
        ShipTeam enemyTeam = ShipTeamMethods.GetOther(mShip.GetShipGamePlayData().GetTeam());
        GamePlayShipsManager shipsManager = GamePlayShipsManager.Instance;
        int enemiesCount = shipsManager.TeamShipsCount(enemyTeam);
        for (int i = 0; i < enemiesCount; i++) {
            mEnemies.Add(shipsManager.GetTeamShip(enemyTeam, i));
        }
        mLaunchers = new List<TorpedoInstance>();
        mTargets = new List<Ship>();
        ShipData data = mShip.GetShipData();
        int classOptionsCount = data.WeaponClassOptionsCount(ShipWeaponType.Torpedo);
        for (int classOptionsIndex = 0; classOptionsIndex < classOptionsCount; classOptionsIndex++) {
            int spotsCount = data.GetWeaponClassOptions(ShipWeaponType.Torpedo, classOptionsIndex).SpotsCount();
            for (int spotIndex = 0; spotIndex < spotsCount; spotIndex++) {
                ShipWeaponSpot spot = data.GetWeaponClassOptions(ShipWeaponType.Torpedo, classOptionsIndex).GetSpot(spotIndex);
                // Assumes every torpedo spot currently holds a TorpedoInstance; any other weapon
                // type would fail this cast.
                TorpedoInstance torpedo = (TorpedoInstance)spot.GetCurretWeapon();
                mLaunchers.Add(torpedo);
                // A null placeholder keeps mTargets the same length as mLaunchers.
                mTargets.Add(null);
            }
        }
        if (mBotLevel == GamePlayBotDifficultyLevel.NotSet) {
            mTargetCheckInterval = 8f;
        } else if (mBotLevel == GamePlayBotDifficultyLevel.Beginner) {
            mTargetCheckInterval = 4f;
        } else if (mBotLevel == GamePlayBotDifficultyLevel.Experienced) {
            mTargetCheckInterval = 2f;
        } else if (mBotLevel == GamePlayBotDifficultyLevel.Pro) {
            mTargetCheckInterval = 0.5f;
        } else {
            CSLog.ThrowException("Unknown bot level:" + (int)mBotLevel);
        }
        // Random phase so bots don't all recheck on the same frame; for example, Experienced does
        // its first check 0 to 2 seconds from now.
        mNextTargetCheckTime = Time.time + MyMath.GetRandomFloat(0, mTargetCheckInterval);
    }

    public void ManualUpdate() {
        float time = Time.time;
        if (time > mNextTargetCheckTime) {
            // Adding the interval keeps a fixed cadence instead of drifting; after a long stall,
            // checks run on consecutive frames until the time catches up.
            mNextTargetCheckTime += mTargetCheckInterval;
            for (int i = 0; i < mLaunchers.Count; i++) {
                mTargets[i] = GetTarget(mLaunchers[i]);
            }
        }
        if (time > mNextThrowTime) {
            for (int i = 0; i < mLaunchers.Count; i++) {
                // Unity's bool conversion is false for null and for destroyed objects.
                if (mTargets[i]) {
                    if (mTargets[i].GetState() == ShipState.Fighting) {
                        Vector3 position = mLaunchers[i].transform.position;
                        Vector3 positionToAim = GetPointToAimTorpedo(mLaunchers[i], mTargets[i]);
                        // Yaw in degrees around world up, pointing from the launcher toward the
                        // lead point.
                        float angle = Quaternion.LookRotation(positionToAim - position, Vector3.up).eulerAngles.y;
                        // The random error is applied before CanThrowNow, so the launcher
                        // validates the angle it will actually fire at.
                        angle += GetAngleError();
                        if (mLaunchers[i].CanThrowNow(angle)) {
                            mNextThrowTime = GetNextThrowTime();
                            mLaunchers[i].Throw(angle, mShip.GetShipTorpedoesManager().ActiveSpreadType());
                            // Only one launcher fires per window, and lower indexes get first
                            // chance.
                            break;
                        }
                    } else {
                        mTargets[i] = null;
                        // The recheck is pushed a full interval from now, so this launcher stays
                        // idle until then.
                        mNextTargetCheckTime = time + mTargetCheckInterval;
                    }
                }
            }
        }
    }

    private Ship GetTarget(TorpedoInstance launcher) {
        Vector3 launcherPosition = launcher.transform.position;
        Ship closestEnemy = null;
        // Only read once closestEnemy is set, so a starting value of 0 is harmless.
        float minDistance = 0;
        for (int i = 0; i < mEnemies.Count; i++) {
            if (mEnemies[i].GetState() == ShipState.Fighting) {
                Vector3 pointToAim = GetPointToAimTorpedo(launcher, mEnemies[i]);
                Vector3 pointForDistancesCheck = Vector3.zero;
                // NotSet and Beginner test range against the enemy's current position, while
                // higher tiers test it against the lead point, so weaker bots can pick targets
                // whose intercept lies out of range.
                if (mBotLevel == GamePlayBotDifficultyLevel.NotSet || mBotLevel == GamePlayBotDifficultyLevel.Beginner) {
                    pointForDistancesCheck = mEnemies[i].transform.position;
                } else if (mBotLevel == GamePlayBotDifficultyLevel.Experienced || mBotLevel == GamePlayBotDifficultyLevel.Pro) {
                    pointForDistancesCheck = pointToAim;
                } else {
                    CSLog.ThrowException("Unknown bot level:" + (int)mBotLevel);
                }
                if (GamePlayTorpedoesManager.Instance.TorpedoCanReachPosition(launcherPosition, pointForDistancesCheck)) {
                    float angle = Quaternion.LookRotation(pointToAim - launcherPosition, Vector3.up).eulerAngles.y;
                    // Skips enemies outside the launcher's firing arc.
                    if (launcher.IsValidAngle(angle)) {
                        // Ranking uses the distance to the lead point, not to the ship itself.
                        float distance = Vector3.Distance(pointToAim, launcherPosition);
                        if (!closestEnemy || distance < minDistance) {
                            closestEnemy = mEnemies[i];
                            minDistance = distance;
                        }
                    }
                }
            }
        }
        return closestEnemy;
    }

    private Vector3 GetPointToAimTorpedo(TorpedoInstance launcher, Ship targetShip) {
        // Uses the z component of the target's current speed along its forward direction, together
        // with the launcher's torpedo speed, to find the interception point on the floor.
        return MyMath.GetPointToAimOnFloor(targetShip.transform.position, targetShip.transform.forward, targetShip.GetShipPhysics().GetCurrentSpeed().z,
            launcher.transform.position, launcher.GetLevel().GetSpeed());
    }

    /// <summary>
    /// Uniform error in degrees: ±10 for NotSet, ±5 for Beginner, ±3 for Experienced, and none for
    /// Pro.
    /// </summary>
    private float GetAngleError() {
        if (mBotLevel == GamePlayBotDifficultyLevel.NotSet) {
            return MyMath.GetRandomFloat(-10, 10);
        } else if (mBotLevel == GamePlayBotDifficultyLevel.Beginner) {
            return MyMath.GetRandomFloat(-5, 5);
        } else if (mBotLevel == GamePlayBotDifficultyLevel.Experienced) {
            return MyMath.GetRandomFloat(-3, 3);
        } else if (mBotLevel == GamePlayBotDifficultyLevel.Pro) {
            return 0;
        } else {
            CSLog.ThrowException("Unknown bot level:" + (int)mBotLevel);
            // Only reached if ThrowException returns; keeps the method valid C#.
            return 0;
        }
    }

    /// <summary>
    /// Returns an absolute time; for example, Experienced at Time.time 10 gives a value from 11.5
    /// to 13.
    /// </summary>
    private float GetNextThrowTime() {
        if (mBotLevel == GamePlayBotDifficultyLevel.NotSet) {
            return Time.time + MyMath.GetRandomFloat(5, 8);
        } else if (mBotLevel == GamePlayBotDifficultyLevel.Beginner) {
            return Time.time + MyMath.GetRandomFloat(3, 5);
        } else if (mBotLevel == GamePlayBotDifficultyLevel.Experienced) {
            return Time.time + MyMath.GetRandomFloat(1.5f, 3f);
        } else if (mBotLevel == GamePlayBotDifficultyLevel.Pro) {
            return Time.time + MyMath.GetRandomFloat(1f, 1.5f);
        } else {
            CSLog.ThrowException("Unknown bot level:" + (int)mBotLevel);
            return 0;
        }
    }

}
