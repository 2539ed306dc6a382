/// <summary>
/// Player settings read from SavedData. Defaults: fog on, SFX volume 1, sensitivity 1, swipe control, English, Max graphics.
/// Volume and sensitivity are saved as ints in hundredths (100 = 1.0); the enums as their int values.
/// </summary>
public class Settings
{
    public bool IsFogEnabled()
    {
        return SavedData.Instance.GetBool(SaveKeys.GetFogEnabled(), true);
    }

    public float CurrentSFXVolume()
    {
        return SavedData.Instance.GetInt(SaveKeys.GetSFXVolume(), 100) / 100f;
    }

    public float CurrentSensitivity()
    {
        return SavedData.Instance.GetInt(SaveKeys.GetSensitivity(), 100) / 100f;
    }

    public ControlType CurrentControlType()
    {
        return (ControlType)SavedData.Instance.GetInt(SaveKeys.GetControlType(), (int)ControlType.Swipe);
    }

    public Language CurrentLanguage()
    {
        return (Language)SavedData.Instance.GetInt(SaveKeys.GetLanguage(), (int)Language.EN);
    }

    public GraphicsLevel CurrentGraphicsLevel()
    {
        return (GraphicsLevel)SavedData.Instance.GetInt(SaveKeys.GetGraphicsLevel(), (int)GraphicsLevel.Max);
    }
}
