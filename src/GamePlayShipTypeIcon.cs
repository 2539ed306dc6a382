/*
 * Shows one ship as a type icon coloured by owner: local player, player team or enemy team. The
 * icon switches to a dead colour when the ship dies. The list that owns it calls SetShip once
 * after creating it and finds the icon again through GetShip.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayShipTypeIcon : MonoBehaviour 
{
    [SerializeField]
    private Color mPlayerColor;
    [SerializeField]
    private Color mPlayerTeamColor;
    [SerializeField]
    private Color mEnemyTeamColor;
    [SerializeField]
    private Color mDeadColor;

    private Ship mShip;
    private Image mImage;

    private void Awake()
    {
        mImage = GetComponent<Image>();
    }

    public void SetShip(Ship ship)
    {
        mShip = ship;

        ShipData shipData = mShip.GetShipData();
        mImage.sprite = shipData.GetShipType().GetIcon();

        // The local player check comes first, so that ship uses mPlayerColor instead of its team
        // colour.
        if (mShip.GetShipGamePlayData().IsLocalPlayer())
        {
            mImage.color = mPlayerColor;
        }
        else if (mShip.GetShipGamePlayData().GetTeam() == ShipTeam.PlayerTeam)
        {
            mImage.color = mPlayerTeamColor;
        }
        else if (mShip.GetShipGamePlayData().GetTeam() == ShipTeam.EnemyTeam)
        {
			mImage.color = mEnemyTeamColor;
        }
		else
		{
			CSLog.ThrowException("Wrong ship");
		}
    }
    
    public Ship GetShip()
    {
        return mShip;
    }

    public void OnShipDie()
    {
        mImage.color = mDeadColor;
    }
}
