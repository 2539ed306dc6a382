using UnityEngine;

/// <summary>Random numbers, lead aiming and small comparisons.</summary>
public static class MyMath
{
    /// <summary>A random int from min to max, both included.</summary>
    public static int GetRandomInt(int min, int max)
    {
        return Random.Range(min, max + 1);
    }

    public static float GetRandomFloat(float min, float max)
    {
        return Random.Range(min, max);
    }

    /// <summary>The point on the floor where a shot at projectileSpeed meets a target keeping its heading and speed;
    /// the target's position when no meeting exists.</summary>
    public static Vector3 GetPointToAimOnFloor(Vector3 targetPos, Vector3 targetForward, float targetSpeed, Vector3 shooterPos, float projectileSpeed)
    {
        Vector3 v = new Vector3(targetForward.x, 0, targetForward.z).normalized * targetSpeed;
        Vector3 d = new Vector3(targetPos.x - shooterPos.x, 0, targetPos.z - shooterPos.z);
        float a = Vector3.Dot(v, v) - projectileSpeed * projectileSpeed;
        float b = 2f * Vector3.Dot(d, v);
        float c = Vector3.Dot(d, d);
        float t = -1f;
        if (Mathf.Abs(a) < 1e-6f)
        {
            if (Mathf.Abs(b) > 1e-6f) t = -c / b;
        }
        else
        {
            float disc = b * b - 4f * a * c;
            if (disc >= 0f)
            {
                float sq = Mathf.Sqrt(disc);
                float t1 = (-b - sq) / (2f * a);
                float t2 = (-b + sq) / (2f * a);
                t = Mathf.Min(t1, t2) >= 0f ? Mathf.Min(t1, t2) : Mathf.Max(t1, t2);
            }
        }
        if (t < 0f) return targetPos;
        return targetPos + v * t;
    }

    /// <summary>True when x and y both lie in 0..1.</summary>
    public static bool IsInUnitRectangle(Vector3 point)
    {
        return point.x >= 0f && point.x <= 1f && point.y >= 0f && point.y <= 1f;
    }

    public static bool Aprox(float a, float b, float tolerance)
    {
        return Mathf.Abs(a - b) <= tolerance;
    }

    /// <summary>Signed yaw from the ship's heading to the look direction, in -180..180 degrees.</summary>
    public static float GetLookAngle(float shipYaw, float lookYaw)
    {
        float angle = (lookYaw - shipYaw) % 360f;
        if (angle > 180f) angle -= 360f;
        else if (angle < -180f) angle += 360f;
        return angle;
    }
}
