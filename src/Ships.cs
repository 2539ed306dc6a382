/// <summary>
/// Names of every ship; each is a prefab under Resources "Ships/&lt;name&gt;".
/// </summary>
public static class Ships
{
    public static string[] sShipsName = { "Destroyer", "Cruiser", "Battleship" };
}
