/*
 * Turns each ship death into a new kill-feed line by instantiating the message prefab under this
 * object and choosing how to fill it. The death reason picks either a leave message or a kill
 * message with one of six weapon icons. sMessageHeight is the row spacing the messages use to
 * place themselves by sibling index.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayFragsIndicator : MonoBehaviour
{
    public const float sMessageHeight = 20.0f;

    private static GamePlayFragsIndicator sInstance;

    [SerializeField]
    private GamePlayFragMessage mFragMessage;

    public static GamePlayFragsIndicator Instance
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

    public int MessagesCount()
    {
        return transform.childCount;
    }

    public void OnShipDie(ShipDieReason reason, Ship killer, Ship killed)
    {
        GamePlayFragMessage message = Instantiate(mFragMessage);
        // Parenting before the init call makes the new message the last child, which decides the
        // slot it snaps to.
        message.transform.SetParent(transform, false);

        if(reason == ShipDieReason.ShipLeavedBattle)
        {
            message.OnShipLeaveBattle(killed);
        }
        else if(reason == ShipDieReason.MainGuns)
        {
            message.OnShipKilled(killer, killed, GamePlayFragWeapon.MainGuns);
        }
        else if(reason == ShipDieReason.AntiShipGuns)
        {
            message.OnShipKilled(killer, killed, GamePlayFragWeapon.AntiShipSecondGuns);
        }
        else if(reason == ShipDieReason.Torpedo ||
                reason == ShipDieReason.TorpedoBomber)
        {
            message.OnShipKilled(killer, killed, GamePlayFragWeapon.Torpedo);
        }
        else if(reason == ShipDieReason.DiveBomber)
        {
            message.OnShipKilled(killer, killed, GamePlayFragWeapon.Bomb);
        }
        else if(reason == ShipDieReason.InfluenceFire)
        {
            message.OnShipKilled(killer, killed, GamePlayFragWeapon.Fire);
        }
        else if(reason == ShipDieReason.InfluenceFlooding)
        {
            message.OnShipKilled(killer, killed, GamePlayFragWeapon.Flood);
        }
        else
        {
            CSLog.ThrowException("Unknown die reason:" + reason);
        }
    }
}
