using UnityEngine;

/// <summary>
/// A warplane of a team; listed by GamePlayInAirWarplanesManager while enabled and can be shot
/// while flying (above the sea surface).
/// </summary>
public class InAirWarplaneInstance : MonoBehaviour {

    [SerializeField] private InAirWarplaneType mType;
    [SerializeField] private ShipTeam mTeam;

    private void OnEnable() {
        GamePlayInAirWarplanesManager.Instance.Register(this);
    }

    private void OnDisable() {
        GamePlayInAirWarplanesManager.Instance.Unregister(this);
    }

    public InAirWarplaneType GetWarplaneType() {
        return mType;
    }

    public ShipTeam GetTeam() {
        return mTeam;
    }

    public bool CanBeShoted() {
        return transform.position.y > 0;
    }

}
