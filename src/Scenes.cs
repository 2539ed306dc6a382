/// <summary>Scene names.</summary>
public static class Scenes
{
    /// <summary>
    /// Each value is a scene's name, so renaming a scene needs the matching string changed here.
    /// </summary>
    public const string MAIN_MENU_SCENE = "MainMenu";
    public const string LOADING_SCREEN_SCENE = "LoadingScreen";
    public const string GAME_PLAY_SCENE = "GamePlay";
    public const string PREMIUM_SHOP_SCENE = "PremiumShop";
}
