/// <summary>
/// Battle state of a ship; Die switches it from Fighting to Dead once.
/// </summary>
public enum ShipState { Fighting = 0, Dead }
