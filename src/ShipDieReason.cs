/// <summary>
/// Causes of a sinking; Ship.GetDieReason produces only the first three values.
/// </summary>
public enum ShipDieReason { MainGuns = 0, AntiShipGuns, Torpedo, TorpedoBomber, DiveBomber, InfluenceFire, InfluenceFlooding, ShipLeavedBattle }
