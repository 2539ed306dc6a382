/*
 * Keeps one list per team of the warplanes that are currently enabled. Each InAirWarplaneInstance
 * adds itself in OnEnable and removes itself in OnDisable, and callers walk a team with
 * WarplanesCountByTeam and GetWarplaneByTeam.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Lists the enabled warplanes of each team.
/// </summary>
public class GamePlayInAirWarplanesManager : MonoBehaviour {

    private static GamePlayInAirWarplanesManager sInstance;

    private List<InAirWarplaneInstance>[] mWarplanes;

    public static GamePlayInAirWarplanesManager Instance {
        get {
            return sInstance;
        }
    }

    private void Awake() {
        sInstance = this;
        // Two lists, indexed by a team's int value. Register needs Awake to have run first,
        // because mWarplanes is created only here.
        mWarplanes = new List<InAirWarplaneInstance>[] { new List<InAirWarplaneInstance>(), new List<InAirWarplaneInstance>() };
    }

    public void Register(InAirWarplaneInstance warplane) {
        mWarplanes[(int)warplane.GetTeam()].Add(warplane);
    }

    public void Unregister(InAirWarplaneInstance warplane) {
        mWarplanes[(int)warplane.GetTeam()].Remove(warplane);
    }

    public int WarplanesCountByTeam(ShipTeam team) {
        return mWarplanes[(int)team].Count;
    }

    public InAirWarplaneInstance GetWarplaneByTeam(ShipTeam team, int index) {
        return mWarplanes[(int)team][index];
    }

}
