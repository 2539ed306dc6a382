/// <summary>
/// The two sides; GetOther swaps one for the other when Ship looks for enemies.
/// </summary>
public enum ShipTeam { PlayerTeam = 0, EnemyTeam }

public static class ShipTeamMethods {

    public static ShipTeam GetOther(this ShipTeam team) {
        return team == ShipTeam.PlayerTeam ? ShipTeam.EnemyTeam : ShipTeam.PlayerTeam;
    }

}
