using UnityEngine;

/// <summary>
/// Launch angle and flight time for the shell arc used by ProjectilesManager: velocity along startToEnd.normalized * speed * cos(a),
/// height vy*t - 19.62*t^2 with vy = speed * sin(a). The end is reached along startToEnd at T = L / (speed * cos(a)), L = |startToEnd|;
/// with u = tan(a), k = 19.62 * L^2 / speed^2 the arc passes the end point when k*u^2 - L*u + k + dy = 0.
/// </summary>
public static class ProjectileMath
{
    public const float sGravity = 19.62f;

    /// <summary>The low angle, in radians, whose arc passes through the end point; the angle of longest reach along that
    /// direction when the point is out of reach.</summary>
    public static float GetProjectileAngleToHitPoint(Vector3 startToEnd, float speed)
    {
        float l = startToEnd.magnitude;
        if (l < 1e-4f) return 0f;
        float k = sGravity * l * l / (speed * speed);
        float disc = l * l - 4f * k * (k + startToEnd.y);
        if (disc < 0f)
        {
            // Farthest reach q = g*L/speed^2 along a slope of sine s is (sqrt(s^2+1) - s) / 2, where the roots meet at u = 1 / (2q).
            float s = startToEnd.y / l;
            float q = (Mathf.Sqrt(s * s + 1f) - s) * 0.5f;
            return (float)System.Math.Atan(1f / (2f * q));
        }
        return (float)System.Math.Atan((l - Mathf.Sqrt(disc)) / (2f * k));
    }

    /// <summary>Seconds for that arc to cover the distance to the end point.</summary>
    public static float GetProjectileTimeToFlight(Vector3 startToEnd, float speed)
    {
        return startToEnd.magnitude / (speed * Mathf.Cos(GetProjectileAngleToHitPoint(startToEnd, speed)));
    }
}
