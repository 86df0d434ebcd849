using System.Xml.Serialization;

/// <summary>
/// Instantiated only if achievement created manually and saved as list in <see cref="Achievement.achLevels"/>,
/// so you can create special reward list for special achievements.
/// </summary>
public class AchievementLevel {
    public int progress;
    public int gold;
    public int xp;
}
