/// <summary>One battle's interceptor results (nothing is recorded yet).</summary>
public class StatisticsInterceptors
{
}
