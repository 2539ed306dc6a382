/// <summary>One battle's anti-aircraft gun results (nothing is recorded yet).</summary>
public class StatisticsAntiAircraftGuns
{
}
