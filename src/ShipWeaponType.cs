/// <summary>
/// Weapon kinds; ShipData groups weapon classes by them and Ship maps them to death causes.
/// </summary>
public enum ShipWeaponType { MainGun = 0, SecondGun, Torpedo }
