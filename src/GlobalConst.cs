public static class GlobalConst
{
    // The three lane centres; times 8.75 they are at x = -3.5, 0 and 3.5.
    public static float[] lanes = { -0.4f, 0, 0.4f };
}
