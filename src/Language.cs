/// <summary>
/// Game languages: EN has value 0 and RU value 1.
/// </summary>
public enum Language { EN = 0, RU }
