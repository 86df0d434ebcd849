/// <summary>
/// Coefficients of the player level table, loaded from xml/levels: level i needs A·(i+Z)^Pow + B·i + C XP.
/// </summary>
public class PlayerLevelsInfo {
    public int levelAMod;
    public int levelBMod;
    public int levelCMod;
    public int levelZMod;
    public int levelPow;
}
