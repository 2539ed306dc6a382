/// <summary>
/// Player control modes; Swipe is 0.
/// </summary>
public enum ControlType { Swipe = 0, Gyroscope }
