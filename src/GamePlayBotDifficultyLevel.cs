/// <summary>
/// Bot difficulty tiers. GetAsRatio divides the tier by 3, so NotSet gives 0 and Pro gives 1.
/// </summary>
public enum GamePlayBotDifficultyLevel { NotSet = 0, Beginner, Experienced, Pro }

public static class GamePlayBotDifficultyLevelMethods {

    public static float GetAsRatio(this GamePlayBotDifficultyLevel level) {
        return (int)level / 3f;
    }

}
