/*
 * Static store for achievements, player XP, level and gold. LoadAchievements reads achievement
 * definitions and level-curve parameters from XML and fills the level thresholds, so it must run
 * before any XP or progress call; running values live in PlayerPrefs. AddProgress forwards to the
 * achievement and, on the call that crosses its threshold, raises OnUnlock and grants XP through
 * AddXP, which can raise OnLevelUp. Both events are raised directly, so a handler must be
 * subscribed first, as AchievementsUI.Start does.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Facebook.Unity;
using UnityEngine;

public class AchievementsManager {
    public delegate void UnlockHandler(Achievement ach);
    public delegate void LevelUpHandler(int level);

    public static event UnlockHandler OnUnlock;
    public static event LevelUpHandler OnLevelUp;
    public static PlayerLevelsInfo levelsInfo;

    [XmlElement("Achievements")] public static List<Achievement> achs = new List<Achievement>();

    private static string achXmlPath = "xml/ach";
    private static string levelsXmlPath = "xml/levels";
    /// <summary>
    /// Index i holds the cumulative XP needed to stand at level i; levels are stored 0-based and
    /// shown as CurrentLvl + 1.
    /// </summary>
    public static int[] PlayerLevels = new int[99];

    /// <summary>
    /// Shortcut to get Achievement by id.
    /// </summary>
    /// <returns>The achievement by I.</returns>
    /// <param name="id">Id.</param>
    public static Achievement GetAchievementByID(string id) {
        // Returns the first achievement with that id, or null when none matches.
        return achs.Find(x => x.id == id);
    }

    #region Profile

    public static int CurrentXP {
        get { return PlayerPrefs.GetInt("PlayerXP", 0); }
        private set { PlayerPrefs.SetInt("PlayerXP", value); }
    }

    public static int CurrentGold {
        get { return PlayerPrefs.GetInt("PlayerGold", 0); }
        private set { PlayerPrefs.SetInt("PlayerGold", value); }
    }

    public static int CurrentLvl {
        get { return PlayerPrefs.GetInt("PlayerLevel", 0); }
        private set { PlayerPrefs.SetInt("PlayerLevel", value); }
    }

    /// <summary>
    /// Returns the XP threshold of the next level, so UI could display XP like: 120 / 350.
    /// </summary>
    /// <value>The XP to next level.</value>
    public static int XPToNextLevel {
        // At level 0 this reads PlayerLevels[1]; at the last index it returns that level's own
        // threshold, so the bar shows as full.
        get { return CurrentLvl < PlayerLevels.Length - 1 ? PlayerLevels[CurrentLvl + 1] : PlayerLevels[CurrentLvl]; }
    }

    /// <summary>
    /// Changes current XP and handles player leveling.
    /// </summary>
    /// <param name="count">Count.</param>
    public static void AddXP(int count) {
        if (CurrentLvl < PlayerLevels.Length) {
            CurrentXP += count;
            if (CurrentXP >= XPToNextLevel) {
                // XP is cumulative and never reset on level-up. The loop body runs once, and i--
                // repeats it while XP still reaches the next threshold, so one large gain can
                // raise several levels, firing OnLevelUp for each. With thresholds [0, 100, 250]
                // and 300 XP from level 0: level 1, then level 2, the last index, where the else
                // branch caps XP at 250.
                for (int i = 0; i < 1; i++) {
                    if (CurrentLvl < PlayerLevels.Length - 1) {
                        CurrentLvl += 1;
                        OnLevelUp(CurrentLvl);

                        if (FB.IsInitialized) {
                            // The logged level is CurrentLvl + 1 to match the 1-based level
                            // players see.
                            FB.LogAppEvent($"fb_mobile_level_achieved: {CurrentLvl + 1} lvl.");
                        }

                        if (CurrentLvl < PlayerLevels.Length && CurrentXP >= XPToNextLevel) i--;
                    }
                    else CurrentXP = XPToNextLevel;
                }
            }
        }
    }

    #endregion

    #region Achievements

    public static void AddProgress(string id, int count) {
        var ach = GetAchievementByID(id);
        if (ach != null) {
            // An unlocked achievement takes no more progress, so OnUnlock and the XP reward fire
            // once per level. Progress is never reset, so for repeated achievements each level's
            // target acts as a cumulative total once NextLevel raises MaxProgress.
            if (!ach.Unlocked) {
                ach.AddProgress(count);
                if (ach.Unlocked) {
                    OnUnlock(ach);
                    // currentLevel is unchanged at this point, so RewardedXP is the XP of the
                    // level just completed.
                    AddXP(ach.RewardedXP);
                    if (FB.IsInitialized) {
                        FB.LogAppEvent($"AchievementObtained: {ach.name}[{ach.id}]");
                    }
                }
            }
        }
        else Debug.Log("Achievement with given id not found.");
    }

    #endregion

    #region Gold

    public static void RemoveGold(int count) {
        // When the balance is short nothing is deducted or logged, and the caller gets no signal
        // either way.
        if (CurrentGold >= count) {
            CurrentGold -= count;
            
            if (FB.IsInitialized) {
                FB.LogAppEvent($"fb_mobile_spent_credits{count} gold.");
            }
        }
    }

    public static void AddGold(int count) {
        CurrentGold += count;
    }

    public static void AddAchievement() {
        achs.Add(new Achievement());
    }

    public static void DeleteAchievement(Achievement ach) {
        achs.Remove(ach);
    }

    #endregion

    public static void LoadAchievements() {
        XmlParse achParamsLoader = new XmlParse(achXmlPath);
        achs = achParamsLoader.Load<List<Achievement>>();
        
        XmlParse levelsInfoLoader = new XmlParse(levelsXmlPath);
        levelsInfo = levelsInfoLoader.Load<PlayerLevelsInfo>();

        for (int i = 0; i < PlayerLevels.Length; i++) {
            // Threshold = levelAMod·(i + levelZMod)^levelPow + levelBMod·i + levelCMod, truncated
            // to int; with A=100, Pow=2, Z=B=C=0, level 1 needs 100 XP and level 2 needs 400.
            PlayerLevels[i] = (int) (levelsInfo.levelAMod * Mathf.Pow(i + levelsInfo.levelZMod, levelsInfo.levelPow) +
                                     levelsInfo.levelBMod * i + levelsInfo.levelCMod);
        }
    }

    /// <summary>
    /// Writes to the same paths LoadAchievements reads; per-player progress, level and reward flags
    /// are XmlIgnore and stay in PlayerPrefs.
    /// </summary>
    public static void Save() {
        var xmlSaver = new XmlParse(achXmlPath);
        xmlSaver.Save(achs);
        
        var levelsParamsSaver = new XmlParse(levelsXmlPath);
        levelsParamsSaver.Save(levelsInfo);
    }
}
