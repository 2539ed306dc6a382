/// <summary>Flags the main menu reads when it opens.</summary>
public static class MainMenuSceneController
{
    public static bool sForcedGoToMenu;
    public static bool sNeedToShowAds;
}
