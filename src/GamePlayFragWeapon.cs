/// <summary>
/// Weapon or damage kinds for a frag; MainGuns is 0.
/// </summary>
public enum GamePlayFragWeapon { MainGuns = 0, AntiShipSecondGuns, Torpedo, Bomb, Fire, Flood }
