/// <summary>Easing curves on t in 0..1, each mapping 0 to 0 and 1 to 1.</summary>
public static class Easing
{
    public static class Quadratic
    {
        public static float Out(float t)
        {
            // Decelerates: t = 0.5 gives 0.75.
            return t * (2f - t);
        }

        public static float InOut(float t)
        {
            // Quadratic halves meet at t = 0.5 with value 0.5.
            return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
        }
    }

    public static class Cubic
    {
        public static float In(float t)
        {
            return t * t * t;
        }

        public static float InOut(float t)
        {
            // Cubic halves meet at t = 0.5; t = 0.25 gives 0.0625.
            return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
        }
    }
}
