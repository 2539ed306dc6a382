public enum GamePlayState { Calibrating = 0, Fighting, Spectating, Victory, Defeat, LeaveBattle, LeaveSpectate, ForcedLeave }

public static class GamePlayStateMethods {

    /// <summary>The battle goes on while the player fights or watches after death.</summary>
    public static bool BattleGoesOn(this GamePlayState state) {
        return state == GamePlayState.Fighting || state == GamePlayState.Spectating;
    }

}
