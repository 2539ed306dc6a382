/*
 * Keeps two rows of ship type icons, one per team, sorted with dead ships first and then by ship
 * type. OnShipSpawned adds an icon under the ship's team row, and OnShipDie recolours the matching
 * icon. Both then re-sort that row through Stort, which orders the siblings by GetShipOrder.
 */
using UnityEngine;

public class GamePlayShipsTypesAndCount : MonoBehaviour 
{
    private static GamePlayShipsTypesAndCount sInstance;

    [SerializeField]
    private RectTransform mPlayerTeam;
    [SerializeField]
    private RectTransform mEnemyTeam;
    [SerializeField]
    private GamePlayShipTypeIcon mGamePlayShipTypeIconPrefab;

    public static GamePlayShipsTypesAndCount Instance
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

    public void OnShipSpawned(Ship ship)
    {
        GamePlayShipTypeIcon gamePlayShipTypeIcon = Instantiate(mGamePlayShipTypeIconPrefab);
        gamePlayShipTypeIcon.SetShip(ship);
        
        RectTransform parent = null;

        ShipTeam team = ship.GetShipGamePlayData().GetTeam();
        if (team == ShipTeam.PlayerTeam)
        {
            parent = mPlayerTeam;
        }
        else if (team == ShipTeam.EnemyTeam)
        {
            parent = mEnemyTeam;
        }
        else
        {
            CSLog.ThrowException("Wrong team!" + team);
        }
        
        gamePlayShipTypeIcon.transform.SetParent(parent, false);

        Stort(parent);
    }

    public void OnShipDie(Ship ship)
    {
        RectTransform parent = null;

        ShipTeam team = ship.GetShipGamePlayData().GetTeam();
        if (team == ShipTeam.PlayerTeam)
        {
            parent = mPlayerTeam;
        }
        else if (team == ShipTeam.EnemyTeam)
        {
            parent = mEnemyTeam;
        }
        else
        {
            CSLog.ThrowException("Wrong team!" + team);
        }

        // The icon is found by ship reference. If none matches, nothing changes, and only the
        // first match is handled.
        foreach (Transform child in parent)
        {
            GamePlayShipTypeIcon icon = child.GetComponent<GamePlayShipTypeIcon>();
            if (icon.GetShip() == ship)
            {
                icon.OnShipDie();
                Stort(parent);
                return;
            }
        }
    }

    /// <summary>
    /// This is a bubble sort over sibling indices: moving second to first's index swaps the two
    /// neighbours, and passes repeat until one makes no swap. Equal orders are never swapped, so
    /// icons in the same group keep their arrival order. For example, an alive battleship (3)
    /// followed by a dead destroyer (-3) swap so the dead destroyer comes first.
    /// </summary>
    private void Stort(RectTransform shipsParent)
    {
        int childCount = shipsParent.childCount;
        bool changed = false;

        do
        {
            changed = false;
            for (int i = 1; i < childCount; ++i)
            {
                Transform first = shipsParent.GetChild(i - 1);
                Transform second = shipsParent.GetChild(i);

                Ship firstShip = first.GetComponent<GamePlayShipTypeIcon>().GetShip();
                Ship secondShip = second.GetComponent<GamePlayShipTypeIcon>().GetShip();

                if (GetShipOrder(firstShip) > GetShipOrder(secondShip))
                {
                    second.SetSiblingIndex(first.GetSiblingIndex());
                    changed = true;
                    continue;
                }
            }
        } while (changed);
    }

    /// <summary>
    /// Dead ships get zero or below and alive ships one or above, so every dead icon sorts before
    /// every alive one. Within each group the order is destroyer, cruiser, battleship, then any
    /// other type.
    /// </summary>
    private int GetShipOrder(Ship ship)
    {
        ShipType type = ship.GetShipData().GetShipType();

        // State is read at sort time, so an icon only moves into the dead group if the ship
        // already reports Dead when OnShipDie runs.
        if (ship.GetState() == ShipState.Dead)
        {
			if (type == ShipType.Destroyer)
			{

				return -3;
			}
			else if(type == ShipType.Cruiser)
			{
				return -2;
			}
			else if(type == ShipType.Battleship)
			{
				return -1;
			}
			

			return 0;
        }

        if (type == ShipType.Destroyer)
        {

            return 1;
        }
        else if (type == ShipType.Cruiser)
        {
            return 2;
        }
        else if (type == ShipType.Battleship)
        {
            return 3;
        }

        return 4;
    }
}
