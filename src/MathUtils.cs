using UnityEngine;

public static class MathUtils {
    /// <summary>
    /// A·(x+Z)^Pow + B·x + C as an int, the formula of the level table in AchievementsManager.
    /// </summary>
    public static int QuadFunc(int a, int b, int c, int x, int z, int pow) {
        return (int) (a * Mathf.Pow(x + z, pow) + b * x + c);
    }
}
