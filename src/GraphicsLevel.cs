/// <summary>
/// Three graphics quality levels, from Min (value 0) up to Max.
/// </summary>
public enum GraphicsLevel { Min = 0, Medium, Max }
