/// <summary>
/// Registers every asset and scene the host provides, as Unity would load them from the project.
/// </summary>
public static class ExampleAssets
{
    public static void RegisterAll()
    {
        ShipAssets.Register();
        MapAssets.Register();
        GamePlaySceneBuilder.Register();
        ShopSceneBuilder.Register();
    }
}
