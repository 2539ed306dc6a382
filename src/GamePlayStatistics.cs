/*
 * Collects the local player's battle statistics in per-weapon counters and hands them once to the
 * saved statistics. OnKill and OnDamaged add to the counter chosen by the damage reason, and hits
 * on the player's own team count as negative. The scene controller also writes result fields
 * through the getters. ApplyStatistics computes skill totals and passes all counters to GameData;
 * its flag makes later calls do nothing, so every field must be set before the first call.
 */
using UnityEngine;

public class GamePlayStatistics : MonoBehaviour
{
    private static GamePlayStatistics sInstance;
    /// <summary>
    /// Set by the first OnBattleEndForPlayer call, so the recorded battle time is that of the
    /// player's death or exit, not of a later call.
    /// </summary>
    private bool mBattleEndForPlayer;
    /// <summary>
    /// Guards ApplyStatistics so the saved statistics receive this battle only once, even when
    /// several exit paths call it.
    /// </summary>
    private bool mApplied;
    private StatisticsSkill mStatisticsSkill = new StatisticsSkill();
    private StatisticsTeamPlay mStatisticsTeamPlay = new StatisticsTeamPlay();
    private StatisticsMainGuns mStatisticsMainGuns = new StatisticsMainGuns();
    private StatisticsAntiShipGuns mStatisticsAntiShipGuns = new StatisticsAntiShipGuns();
    private StatisticsAntiAircraftGuns mStatisticsAntiAircraftGuns = new StatisticsAntiAircraftGuns();
    private StatisticsTorpedoes mStatisticsTorpedoes = new StatisticsTorpedoes();
    private StatisticsInterceptors mStatisticsInterceptors = new StatisticsInterceptors();
    private StatisticsTorpedoBombers mStatisticsTorpedoBombers = new StatisticsTorpedoBombers();
    private StatisticsDiveBombers mStatisticsDiveBombers = new StatisticsDiveBombers();

    public static GamePlayStatistics Instance
    {
        get
        {
            return sInstance;
        }
    }

    private void Awake()
    {
        sInstance = this;
    }

    public void ApplyStatistics()
    {
        if ( mApplied )
        {
            return;
        }
        mApplied = true;

        // Records the battle time here as well, covering a player who never died. If the time was
        // already recorded at death, the earlier value stays.
        OnBattleEndForPlayer();

        // The totals add main guns, anti-ship guns, torpedoes, torpedo bombers and dive bombers.
        // Anti-aircraft guns and interceptors are passed on but left out of these totals. Example:
        // 2 main-gun kills and 1 torpedo kill give 3.
        mStatisticsSkill.mKills = mStatisticsMainGuns.mKills + mStatisticsAntiShipGuns.mKills + mStatisticsTorpedoes.mKills + mStatisticsTorpedoBombers.mKills + mStatisticsDiveBombers.mKills;
        mStatisticsSkill.mDamage = mStatisticsMainGuns.mDamage + mStatisticsAntiShipGuns.mDamage + mStatisticsTorpedoes.mDamage + mStatisticsTorpedoBombers.mDamage + mStatisticsDiveBombers.mDamage;

        GameData.Instance.GetStatistics().OnLevelExit( mStatisticsSkill, mStatisticsTeamPlay, mStatisticsMainGuns, mStatisticsAntiShipGuns, mStatisticsAntiAircraftGuns, mStatisticsTorpedoes, mStatisticsInterceptors, mStatisticsTorpedoBombers, mStatisticsDiveBombers );
    }

    public void OnBattleEndForPlayer()
    {
        if ( mBattleEndForPlayer )
        {
            return;
        }
        mBattleEndForPlayer = true;

        mStatisticsSkill.mTime = GamePlaySceneController.Instance.SecondsInBattle();
    }

    public void OnDie()
    {
        // Deaths is set, not incremented, so it is 1 for the battle however many times this runs.
        mStatisticsSkill.mDeaths = 1;
    }

    public void OnKill( ShipDieReason reason, Ship killedShip )
    {
        // A kill on a ship in the player's own team subtracts one, so 3 enemy kills and 1 friendly
        // kill by main guns leave 2.
        int coeff = 1;
        if ( GamePlayShipsManager.Instance.GetPlayerShip().GetShipGamePlayData().GetTeam() == killedShip.GetShipGamePlayData().GetTeam() )
        {
            coeff = -1;
        }

        if ( reason == ShipDieReason.MainGuns )
        {
            mStatisticsMainGuns.mKills += coeff;
        }
        else if ( reason == ShipDieReason.AntiShipGuns )
        {
            mStatisticsAntiShipGuns.mKills += coeff;
        }
        else if ( reason == ShipDieReason.Torpedo )
        {
            mStatisticsTorpedoes.mKills += coeff;
        }
        else if ( reason == ShipDieReason.TorpedoBomber )
        {
            mStatisticsTorpedoBombers.mKills += coeff;
        }
        else if ( reason == ShipDieReason.DiveBomber )
        {
            mStatisticsDiveBombers.mKills += coeff;
        }
        else if ( reason == ShipDieReason.InfluenceFire || reason == ShipDieReason.InfluenceFlooding )
        {
            // Fire and flooding count for no weapon and change nothing.
            return;
        }
        else
        {
            // Any reason not listed above is reported through CSLog.ThrowException.
            CSLog.ThrowException( "Unknown reason:" + ( int )reason );
        }
    }

    public void OnDamaged( ShipDieReason reason, int damage, Ship damagedShip )
    {
        if ( GamePlayShipsManager.Instance.GetPlayerShip().GetShipGamePlayData().GetTeam() == damagedShip.GetShipGamePlayData().GetTeam() )
        {
            // Damage to the player's own team is negated but still adds a hit. Example: 300 enemy
            // damage followed by a 100 friendly hit leaves 200 damage and 2 hits.
            damage = -damage;
        }

        if ( reason == ShipDieReason.MainGuns )
        {
            mStatisticsMainGuns.mDamage += damage;
            mStatisticsMainGuns.mHits += 1;
        }
        else if ( reason == ShipDieReason.AntiShipGuns )
        {
            mStatisticsAntiShipGuns.mDamage += damage;
            mStatisticsAntiShipGuns.mHits += 1;
        }
        else if ( reason == ShipDieReason.Torpedo )
        {
            mStatisticsTorpedoes.mDamage += damage;
            mStatisticsTorpedoes.mHits += 1;
        }
        else if ( reason == ShipDieReason.TorpedoBomber )
        {
            mStatisticsTorpedoBombers.mDamage += damage;
            mStatisticsTorpedoBombers.mHits += 1;
        }
        else if ( reason == ShipDieReason.DiveBomber )
        {
            mStatisticsDiveBombers.mDamage += damage;
            mStatisticsDiveBombers.mHits += 1;
        }
        else if ( reason == ShipDieReason.InfluenceFire || reason == ShipDieReason.InfluenceFlooding )
        {
            return;
        }
        else
        {
            CSLog.ThrowException( "Unknown reason:" + ( int )reason );
        }
    }

    /// <summary>
    /// The getters return the live counter objects, so changes made through them reach what
    /// ApplyStatistics sends, provided they happen before it runs.
    /// </summary>
    public StatisticsSkill GetStatisticsSkill()
    {
        return mStatisticsSkill;
    }

    public StatisticsTeamPlay GetStatisticsTeamPlay()
    {
        return mStatisticsTeamPlay;
    }

    public StatisticsMainGuns GetStatisticsMainGuns()
    {
        return mStatisticsMainGuns;
    }

    public StatisticsAntiShipGuns GetStatisticsAntiShipGuns()
    {
        return mStatisticsAntiShipGuns;
    }

    public StatisticsAntiAircraftGuns GetStatisticsAntiAircraftGuns()
    {
        return mStatisticsAntiAircraftGuns;
    }

    public StatisticsTorpedoes GetStatisticsTorpedoes()
    {
        return mStatisticsTorpedoes;
    }

    public StatisticsInterceptors GetStatisticsInterceptors()
    {
        return mStatisticsInterceptors;
    }

    public StatisticsTorpedoBombers GetStatisticsTorpedoBombers()
    {
        return mStatisticsTorpedoBombers;
    }

    public StatisticsDiveBombers GetStatisticsDiveBombers()
    {
        return mStatisticsDiveBombers;
    }
}
