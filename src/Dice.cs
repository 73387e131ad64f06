using UnityEngine;

/// <summary>
/// Dice over UnityEngine.Random, so that Random.seed replays them.
/// </summary>
public static class Dice
{
    /// <summary>
    /// Upper bound excluded.
    /// </summary>
    public static int Range(int min, int max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// Both bounds included; they may be given in either order.
    /// </summary>
    public static float Range(float min, float max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// Rolls a die of the given number of faces (0 to faces - 1) and succeeds when it shows at most
    /// value: Roll(2, 0) is one chance in two, Roll(100, 25) about one in four.
    /// </summary>
    public static bool Roll(float faces, float value)
    {
        return Random.Range(0, (int)faces) <= value;
    }
}
