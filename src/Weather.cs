/// <summary>
/// Weather ids; each map has one MapData per weather.
/// </summary>
public enum Weather
{
    Clear,
    Overcast,
    Storm
}
