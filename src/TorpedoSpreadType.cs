/// <summary>
/// Picks the fan step in TorpedoInstance.Throw: Narrow 2 degrees, Wide 6.
/// </summary>
public enum TorpedoSpreadType { Narrow = 0, Wide }
