/// <summary>
/// The three kinds of warplane an InAirWarplaneInstance can be.
/// </summary>
public enum InAirWarplaneType { Bomber = 0, DiveBomber, Interceptor }
