/*
 * Shows one ship's row in the match-status table. SetShip fixes the colours, level, rank icon,
 * player name and ship icon once. Update then polls the ship each frame for destruction, HP, kills
 * and damage, writing only the values that changed. The row's background alpha depends on its
 * sibling index, so when the table's sorting moves the row, the stripe is recomputed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayMatchStateTableEntry : MonoBehaviour
{

  /// <summary>
  /// Starting at int.MaxValue makes the first Update write every text and compute the row colour,
  /// unless a real value equals int.MaxValue.
  /// </summary>
  int                      mLastHP                  = int.MaxValue;
  int                      mLastKills               = int.MaxValue;
  int                      mLastDamageDone          = int.MaxValue;
  int                      mLastSiblingIndex        = int.MaxValue;

  [SerializeField]
  Image                    mLevelBg;
  [SerializeField]
  Image                    mPlayerNameBg;
  [SerializeField]
  Image                    mHPBg;
  [SerializeField]
  Image                    mKillsBg;
  [SerializeField]
  Image                    mDamagedBg;
  [SerializeField]
  Image                    mShipBg;

  [SerializeField]
  Text                     mLevel;
  [SerializeField]
  RankIconController       mRankIcon;
  [SerializeField]
  Text                     mPlayerName;
  [SerializeField]
  GameObject               mDestroyedIcon;
  [SerializeField]
  Image                    mShipClass;
  [SerializeField]
  Text                     mShipName;
  [SerializeField]
  Text                     mHPText;
  [SerializeField]
  Image                    mHPProgressFill;
  [SerializeField]
  Text                     mKills;
  [SerializeField]
  Text                     mDamageDone;

  [SerializeField]
  Color                    mPlayerColor;
  [SerializeField]
  Color                    mPlayerTeamColor;
  [SerializeField]
  Color                    mEnemyTeamColor;
  /// <summary>
  /// Update reads this field without a null check, so SetShip must run first.
  /// GamePlayMatchState.Init calls SetShip right after Instantiate, before any frame update.
  /// </summary>
  Ship                     mShip;

  void Update()
  {
    mDestroyedIcon.SetActive(mShip.GetState() == ShipState.Dead);

    int hp = mShip.GetCurrentHP();
    if (hp != mLastHP)
    {
      mLastHP = hp;
      int totalHP = mShip.GetTotalHP();
      mHPText.text = StringUtils.GetFormatedInt(hp) + " / " + StringUtils.GetFormatedInt(totalHP);
      // The fill is the fraction of total HP; 750 of 1000 gives 0.75.
      mHPProgressFill.fillAmount = hp / (float)totalHP;
    }

    int kills = mShip.GetShipGamePlayData().KilledShips();
    if (kills != mLastKills)
    {
      mLastKills = kills;
      mKills.text = mLastKills.ToString();
    }

    int damageDone = mShip.GetShipGamePlayData().GetDamageDone();
    if (damageDone != mLastDamageDone)
    {
      mLastDamageDone = damageDone;
      mDamageDone.text = StringUtils.GetFormatedInt(mLastDamageDone);
    }

    // Rows keep their team colour, but the alpha changes with position. The local player's row is
    // 100/255, other rows alternate between 40/255 at even and 20/255 at odd positions, and this
    // is redone whenever sorting moves the row.
    int siblingIndex = transform.GetSiblingIndex();
    if (siblingIndex != mLastSiblingIndex)
    {
      mLastSiblingIndex   = siblingIndex;

      Color color = Color.black;
      ShipTeam team = mShip.GetShipGamePlayData().GetTeam();
      if (team == ShipTeam.PlayerTeam)
      {
        color = mPlayerTeamColor;
      }
      else if (team == ShipTeam.EnemyTeam)
      {
        color = mEnemyTeamColor;
      }
      else
      {
        CSLog.ThrowException("Wrong team:" + team);
      }

      if (mShip.GetShipGamePlayData().IsLocalPlayer())
      {
        color.a = 100 / 255f;
      }
      else if (transform.GetSiblingIndex() % 2 == 0)
      {
        color.a = 40 / 255f;
      }
      else
      {
        color.a = 20 / 255f;
      }

      mLevelBg.color        = color;
      mPlayerNameBg.color   = color;
      mHPBg.color           = color;
      mKillsBg.color        = color;
      mDamagedBg.color      = color;
      mShipBg.color         = color;
    }
  }

  /// <summary>
  /// The local player's name and class icon use mPlayerColor, but the HP bar always takes the team
  /// colour. The final Update fills HP, kills, damage and the row colour at once.
  /// </summary>
  public void SetShip(Ship ship)
  {
    mShip = ship;
    ShipTeam team = mShip.GetShipGamePlayData().GetTeam();
    if (mShip.GetShipGamePlayData().IsLocalPlayer())
    {
      mShipClass.color = mPlayerName.color = mPlayerColor;
      mHPProgressFill.color = mPlayerTeamColor;
    }
    else if (team == ShipTeam.PlayerTeam)
    {
      mShipClass.color = mPlayerName.color = mPlayerTeamColor;
      mHPProgressFill.color = mPlayerTeamColor;
    }
    else if (team == ShipTeam.EnemyTeam)
    {
      mShipClass.color = mPlayerName.color = mEnemyTeamColor;
      mHPProgressFill.color = mEnemyTeamColor;
    }
    else
    {
      CSLog.ThrowException("Wrong team:" + team);
    }

    ShipGamePlayData sgpd = mShip.GetShipGamePlayData();
    mLevel.text           = sgpd.GetPlayerLevel().ToString();
    mRankIcon.SetLevel(sgpd.GetPlayerLevel());
    mPlayerName.text      = sgpd.GetPlayerName();
    mShipClass.sprite     = ship.GetShipData().GetShipType().GetIcon();
    mShipName.text        = ship.GetShipData().GetTranslatedFullName().ToUpper();

    Update();
  }

  public Ship GetShip()
  {
    return mShip;
  }
}
