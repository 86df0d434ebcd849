/*
 * Checks the rules under the game directly, without scenes: the shipped achievement and level
 * data, progress and XP, repeated achievements, saving an edited list, the stored catch,
 * GameManagmentHelper's formulas and Timer's callbacks. xUnit builds a new instance for each test,
 * so the constructor resets the statics and reloads the achievements before every Fact.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the game rests on: achievements and levels, the stored catch, the helper and the timer.</summary>
public class LibraryTests
{
    public LibraryTests()
    {
        Fresh.Start();
        AchievementsManager.LoadAchievements();
    }

    static Achievement Ach(string id) => AchievementsManager.GetAchievementByID(id);

    [Fact]
    public void AchievementsAndLevelTableLoadFromTheShippedXml()
    {
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "9", "11" }, AchievementsManager.achs.Select(a => a.id));
        Assert.Equal(new[] { 0, 10, 40, 90 }, AchievementsManager.PlayerLevels.Take(4));
        Assert.Equal(Achievement.CalculatingMethod.FUNCTION, Ach("5").calculatingMethod);
        Assert.Equal(new[] { 3, 10, 25 }, Ach("11").achLevels.Select(l => l.progress));
    }

    [Fact]
    public void ProgressUnlocksAtMaxProgressOnceAndPaysTheXP()
    {
        var unlocked = new List<Achievement>();
        AchievementsManager.OnUnlock += unlocked.Add;
        AchievementsManager.OnLevelUp += level => { };
        // Four steps do not unlock it; the fifth does. The sixth neither raises an event again nor
        // raises the progress past 5, and the 20 XP is paid only once.
        AchievementsManager.AddProgress("2", 4);
        Assert.Empty(unlocked);
        AchievementsManager.AddProgress("2", 1);
        AchievementsManager.AddProgress("2", 1);
        Assert.Equal(new[] { Ach("2") }, unlocked);
        Assert.Equal(5, Ach("2").CurrentProgress);
        Assert.Equal(20, AchievementsManager.CurrentXP);
        // An unknown id is ignored and nothing is thrown.
        AchievementsManager.AddProgress("no such id", 1);
    }

    [Fact]
    public void XPClimbsSeveralLevelsAtOnceAndStopsAtTheTop()
    {
        var levels = new List<int>();
        AchievementsManager.OnLevelUp += levels.Add;
        // 95 XP passes the thresholds 10, 40 and 90 in one call, raising three level-up events in
        // order.
        AchievementsManager.AddXP(95);
        Assert.Equal(new[] { 1, 2, 3 }, levels);
        Assert.Equal(160, AchievementsManager.XPToNextLevel);

        // A huge award stops at level 98, and the XP is held at that level's threshold.
        AchievementsManager.AddXP(1000000);
        Assert.Equal(98, AchievementsManager.CurrentLvl);
        Assert.Equal(98, levels.Count);
        Assert.Equal(AchievementsManager.PlayerLevels[98], AchievementsManager.CurrentXP);
    }

    [Fact]
    public void RepeatedAchievementsFollowTheirFormulaOrTheirLevelList()
    {
        // Achievement 5 uses a formula: its goal, gold and XP go from 10/50/10 to 20/100/40 at the
        // next level, and its description follows the new goal.
        var endless = Ach("5");
        Assert.Equal((10, 50, 10), (endless.MaxProgress, endless.RewardedGold, endless.RewardedXP));
        endless.NextLevel();
        Assert.Equal((20, 100, 40), (endless.MaxProgress, endless.RewardedGold, endless.RewardedXP));
        Assert.Equal("Catch 20 fish, again and again", endless.Description);

        // Achievement 11 instead takes its goal from its level list, 3 and then 10.
        var bread = Ach("11");
        Assert.Equal((3, 20, 10), (bread.MaxProgress, bread.RewardedGold, bread.RewardedXP));
        bread.NextLevel();
        Assert.Equal((10, 50, 30), (bread.MaxProgress, bread.RewardedGold, bread.RewardedXP));
    }

    // Writes to the build output's copy of the xml files, and puts them back.
    [Fact]
    public void EditedAchievementListIsSavedAndLoadedBack()
    {
        // The shipped files are copied as bytes first, and the finally block writes them back even
        // if an assertion fails.
        var files = new[] { "ach", "levels" }.Select(name => Path.Combine(Application.dataPath, "Resources", "xml", name + ".xml")).ToList();
        var shipped = files.Select(File.ReadAllBytes).ToList();
        try {
            AchievementsManager.AddAchievement();
            // AddAchievement appends the new entry at the end, so the id is set on the last one
            // before saving.
            AchievementsManager.achs.Last().id = "12";
            AchievementsManager.DeleteAchievement(Ach("1"));
            AchievementsManager.Save();
            AchievementsManager.LoadAchievements();
            Assert.Equal(new[] { "2", "3", "4", "5", "6", "9", "11", "12" }, AchievementsManager.achs.Select(a => a.id));
            Assert.Equal(3, Ach("11").achLevels.Count);
            // Saving the achievements also rewrites the level table, which loads back unchanged.
            Assert.Equal(90, AchievementsManager.PlayerLevels[3]);
        }
        finally {
            for (int i = 0; i < files.Count; i++) File.WriteAllBytes(files[i], shipped[i]);
        }
    }

    [Fact]
    public void StoredCatchLoadsBackAndNothingStoredLoadsEmpty()
    {
        var info = new GameObject("GameInfo").AddComponent<GameInfo>();
        // With no stored data, loading gives an empty list, not a failure.
        info.LoadCatch();
        Assert.Empty(info.sList);
        info.Add("Carp", 2, 5);
        info.Add("Perch", 2.3f, 8);
        info.SaveCatch();
        info.LoadCatch();
        // The round trip keeps 2.3f exactly as a float.
        Assert.Equal(new[] { ("Carp", 2f, 5f), ("Perch", 2.3f, 8f) }, info.sList.Select(f => (f.spriteName, f.mass, f.value)));
    }

    // EXP_B is computed in floating point, so levels do not all need 0 XP.
    [Fact]
    public void HelperSetUpAsExampleGivesLevelsAwardsAndCosts()
    {
        var helper = new GameManagmentHelper();
        helper.init(54000, 200, 20, 450, GameManagmentHelper.AWARD_LINEAR, new float[] { 5 });
        // getExp of levels 1 to 3 gives 334, 1670 and 4675, and 1000 XP is level 2.
        Assert.Equal(new[] { 334, 1670, 4675 }, new[] { 1, 2, 3 }.Select(helper.getExp));
        Assert.Equal(2, helper.getLevel(1000));
        Assert.Equal(900, helper.getExpAward(2));
        // The linear award for level 3 is 5 × 3 = 15. The item cost adds the awards of levels 1 to
        // 3: 5 + 10 + 15 = 30.
        Assert.Equal(15, helper.getAward(3));
        Assert.Equal(5 * (1 + 2 + 3), helper.getItemCost(1, 90));
        // With the extra 0.5 argument the cost is 29.5, and the variant with true lands anywhere
        // from 16 to 30.
        Assert.Equal(29.5f, helper.getItemCost(1, 90, 0.5f));
        Assert.InRange(helper.getItemCost(1, 90, 0.5f, true), 16, 30);

        helper.init(54000, 200, 20, 450, GameManagmentHelper.AWARD_QUAD, new float[] { 1, 2 });
        // The quadratic award with {1, 2} at level 3 is 1 + 2 × 3² = 19.
        Assert.Equal(1 + 2 * 9, helper.getAward(3));
    }

    [Fact]
    public void TimerCallsBackEveryIntervalWithPauseStopAndStart()
    {
        var timer = new GameObject("Timer").AddComponent<Timer>();
        int calls = 0;
        timer.timerHendler = target => calls++;

        // The first callback comes within 0.12 s, and a run makes three calls in all.
        timer.newTimer(3, 100);
        timer.start();
        Play.Do("wait 0.12");
        Assert.Equal(1, calls);
        Play.Do("wait 1");
        Assert.Equal(3, calls);

        timer.newTimer(3, 100);
        timer.start();
        Play.Do("wait 0.12");
        // A pause after one call holds the run; start then finishes the two calls left, so the
        // total goes from 4 to 6.
        timer.pause();
        Play.Do("wait 0.5");
        Assert.Equal(4, calls);
        timer.start();
        Play.Do("wait 1");
        Assert.Equal(6, calls);

        timer.newTimer(3, 100);
        timer.start();
        Play.Do("wait 0.12");
        // Stop after one call drops the rest, and start begins a new run of three: 7 + 3 = 10.
        timer.stop();
        Play.Do("wait 0.5");
        timer.start();
        Play.Do("wait 1");
        Assert.Equal(7 + 3, calls);

        // stop() with no tick pending, after the run, still lets start() begin a full run.
        timer.stop();
        timer.start();
        Play.Do("wait 1");
        Assert.Equal(10 + 3, calls);
    }
}
