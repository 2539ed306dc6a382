/// <summary>
/// Shell kinds; ShipShellsManager indexes its stock array by their int values.
/// </summary>
public enum ShellType { ArmorPeacing = 0, HiExplosive }
