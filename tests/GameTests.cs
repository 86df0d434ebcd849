/*
 * Drives the whole game the way a player does: each test resets the statics and stored PlayerPrefs
 * through Fresh.Menu, then sends Play.Do commands (click, wait, touch, key, gui) and searches the
 * returned screen text for captions and values. It also reads live objects through Engine.Objects
 * and the game's singletons. Catch and Shark put a fish or a shark on the hook and wait until the
 * pull resolves. The engine's state is static, so these tests depend on the assembly-wide setting
 * in Fresh.cs that runs them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;
using Xunit;

/// <summary>The game, played through the start program's scenes as a player does.</summary>
public class GameTests
{
    /// <summary>
    /// Returns the first component of type T on any object in Engine.Objects, in that collection's
    /// order, or null when no object has one.
    /// </summary>
    static T Find<T>() where T : class => Engine.Objects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>
    /// A snapshot: frames played later can remove or add fish, so call it again after stepping.
    /// </summary>
    static List<Fish> Fishes() => Engine.Objects.Select(g => g.GetComponent<Fish>()).Where(f => f != null).ToList();

    static Achievement Ach(string id) => AchievementsManager.GetAchievementByID(id);

    /// <summary>The first fish that is not a shark swims into the hook at rest; the line draws it up.</summary>
    static Fish Catch()
    {
        // Steps one frame at a time until the spawner has produced a fish that is neither a shark
        // nor already hooked; moving it onto the hook lets the catch start on the next frame, and
        // the 0.2 s wait covers the pull.
        Fish fish;
        while ((fish = Fishes().FirstOrDefault(f => !f.shark && !f.hooked)) == null) Engine.Frame();
        fish.transform.position = PlayerController.Instance.hook.transform.position;
        Play.Do("wait 0.2");
        return fish;
    }

    /// <summary>A shark swims into the hook at rest and stays there; the pull ends within the wait.</summary>
    static string Shark()
    {
        // Takes the shark from the spawner's prefab list and places a new copy right on the hook;
        // the returned screen lets callers check hearts or the end text.
        var shark = FishSpawner.Instance.fishes.First(f => f.GetComponent<Fish>().shark);
        UnityEngine.Object.Instantiate(shark, PlayerController.Instance.hook.transform.position, Quaternion.identity);
        return Play.Do("wait 0.2");
    }

    [Fact]
    public void MenuOpensWithWhatIsStored()
    {
        // The prefs are stored before the scenes register, so the menu reads them when it loads.
        Fresh.Menu(() => {
            PlayerPrefs.SetInt("PlayerGold", 120);
            PlayerPrefs.SetInt("PlayerXP", 15);
            PlayerPrefs.SetInt("PlayerLevel", 1);
            PlayerPrefs.SetInt("rod", 2);
            PlayerPrefs.SetInt("worms", 5);
            PlayerPrefs.SetInt("bread", 7);
            PlayerPrefs.SetString("FishingCraftData", "[{\"spriteName\":\"Perch\",\"mass\":2.5,\"value\":8}]");
        });
        // Opening the shop puts its captions on the returned screen alongside the menu's stored
        // values.
        var screen = Play.Do("click Shop");

        // Eight achievements and PlayerLevels[3] = 90 match the shipped XML that LibraryTests
        // checks.
        Assert.Equal(8, AchievementsManager.achs.Count);
        Assert.Equal(90, AchievementsManager.PlayerLevels[3]);
        // Price0 is mass times value for the stored fish: 2.5 × 8 = 20.
        foreach (var line in new[] { "Gold: 120", "XP: 15/40", "Level: 2", "Bread: 7", "Rod: 2", "UpgradePrice: 200", "Worms: 5", "Price0: 20" })
            Assert.Contains(line, screen);
        // Sprites here carry only a name, so the slot's picture is checked by that name.
        Assert.Equal("Perch", Find<Shop>().shopImages[0].sprite.name);
    }

    // Fish keep coming after the first maxFishes.
    [Fact]
    public void LevelScalesTheFishThatSwimAcrossAndKeepComing()
    {
        // One fresh start per level; each spawner reference is kept after its run is replaced, so
        // the two sets of settings can be compared.
        var spawners = new[] { 1, 2 }.Select(level => {
            Fresh.Menu();
            Play.Do("click Level" + level);
            return FishSpawner.Instance;
        }).ToList();
        // A higher level means faster and heavier fish that come more often.
        Assert.True(spawners[1].minSpeed > spawners[0].minSpeed && spawners[1].maxSpeed > spawners[0].maxSpeed);
        Assert.True(spawners[1].minFishMass > spawners[0].minFishMass && spawners[1].maxFishMass > spawners[0].maxFishMass);
        Assert.True(spawners[1].spawnPause < spawners[0].spawnPause);

        var spawner = spawners[1];
        var first = Fishes().Single();
        // Speed carries the swimming direction as its sign, so only its size is checked against
        // the range.
        Assert.InRange(Math.Abs(first.speed), spawner.minSpeed, spawner.maxSpeed);
        Assert.InRange(first.mass, spawner.minFishMass, spawner.maxFishMass);
        var seen = new HashSet<Fish>();
        // Each fish alive on any of the 25 / Engine.Step frames goes into a set, so each one is
        // counted once however long it stays.
        for (int i = 0; i < 25 / Engine.Step; i++) {
            Engine.Frame();
            seen.UnionWith(Fishes());
        }
        // The first fish has left past the border on x and is gone; seeing more distinct fish than
        // maxFishes shows that spawning went on after the cap.
        Assert.DoesNotContain(first, Fishes());
        Assert.True(Math.Abs(first.transform.position.x) > Math.Abs(spawner.BorderX.x));
        Assert.True(seen.Count > spawner.maxFishes);
    }

    [Fact]
    public void BreadSetsTheTimeAndTouchesMoveTheBoatAndLine()
    {
        Fresh.Menu(() => PlayerPrefs.SetInt("bread", 2));
        Play.Do("click Level1");
        // Entering the level takes both stored bread (charConsumables[1] falls to 0) and sets the
        // run time to just under 50 seconds.
        Assert.InRange(GameManager.Instance.gameTime, 49.9f, 50);
        Assert.Equal(0, GameInfo.charConsumables[1]);

        var boat = PlayerController.Instance.transform;
        var hook = PlayerController.Instance.hook.transform;
        // Two touches at x 700 and then x 100 of the 800-pixel-wide screen move the boat to about
        // 2.5 and then 1.25, while the hook goes lower each time; a second with no touch draws the
        // hook up to about 2.1.
        Play.Do("touch 700 1");
        Assert.InRange(boat.position.x, 2.4f, 2.6f);
        Assert.InRange(hook.position.y, -0.6f, -0.3f);
        Play.Do("touch 100 0.5");
        Assert.InRange(boat.position.x, 1.1f, 1.4f);
        Assert.InRange(hook.position.y, -1.8f, -1.4f);
        Play.Do("wait 1");
        Assert.InRange(hook.position.y, 2, 2.2f);

        // After 8.5 more seconds the food count falls from 2 to 1, and achievement 11 counts that
        // step as progress 1.
        Play.Do("wait 8.5");
        Assert.Equal(1, GameManager.Instance.currentFood);
        Assert.Equal(1, Ach("11").CurrentProgress);
    }

    // The catch is stored.
    [Fact]
    public void CaughtFishLoadsTheBoatPaysXPAndIsStored()
    {
        Fresh.Menu();
        Play.Do("click Level1");
        var fish = Catch();

        Assert.DoesNotContain(fish, Fishes());
        Assert.Equal(fish.mass, PlayerController.Instance.boat.currentMassPlased);
        // The first catch also unlocks achievement 1, so the XP is the fish's (int)(mass ×
        // expValue) plus that achievement's rewardedXP.
        Assert.Equal((int) (fish.mass * fish.expValue) + Ach("1").rewardedXP, AchievementsManager.CurrentXP);
        Assert.Equal(1, AchievementsManager.CurrentLvl);
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, new[] { "1", "2", "3", "4", "5" }.Select(id => Ach(id).CurrentProgress));
        // The catch took a worm, leaving 9.
        Assert.Equal(9, GameInfo.charConsumables[0]);
        var stored = Assert.Single(GameInfo.Instance.sList);
        // The stored record keeps the fish's sprite name, mass and value exactly as they were when
        // it was caught.
        Assert.Equal((fish.GetComponent<SpriteRenderer>().sprite.name, fish.mass, fish.value), (stored.spriteName, stored.mass, stored.value));
    }

    [Fact]
    public void SharksCostAWormAndAHeartAndTheThirdEndsTheRunLost()
    {
        Fresh.Menu();
        Play.Do("click Level1");
        var shark = FishSpawner.Instance.fishes.First(f => f.GetComponent<Fish>().shark);
        var hook = PlayerController.Instance.hook;
        // One frame after the shark reaches the hook, the pull is on, the hook is tinted with
        // green 0, and a worm is already gone.
        UnityEngine.Object.Instantiate(shark, hook.transform.position, Quaternion.identity);
        Engine.Frame();
        Assert.True(PlayerController.Instance.pull);
        Assert.Equal(0, hook.GetComponent<SpriteRenderer>().color.g);
        Assert.Equal(9, GameInfo.charConsumables[0]);
        // The pull ends within 0.2 s: one heart is lost and the hook's colour returns to white
        // (green 1).
        Assert.Contains("hearts: 2", Play.Do("wait 0.2"));
        Assert.False(PlayerController.Instance.pull);
        Assert.Equal(1, hook.GetComponent<SpriteRenderer>().color.g);

        // The third shark takes the last heart, so the lose text shows and the game pauses.
        Shark();
        var screen = Shark();
        Assert.Contains("hearts: 0", screen);
        Assert.Contains("LoseText", screen);
        Assert.Contains("(paused)", screen);
    }

    // The last worm lost to a shark ends the run twice in one step; the bread comes back once.
    [Fact]
    public void RunEndedTwiceInOneStepReturnsTheBreadOnce()
    {
        // The third shark takes the last worm, which ends the run twice in the same step. Entering
        // the level takes all 3 bread, and the end gives back 3; if the bread came back twice,
        // both checks would read more than 3.
        Fresh.Menu(() => {
            PlayerPrefs.SetInt("worms", 3);
            PlayerPrefs.SetInt("bread", 3);
        });
        Play.Do("click Level1");
        Shark();
        Shark();
        Shark();
        Assert.Equal("Hooks ended.", GameManager.Instance.endText.text);
        Assert.Equal(3, GameInfo.charConsumables[1]);
        Assert.Equal(3, PlayerPrefs.GetInt("bread"));
    }

    [Fact]
    public void RunEndsOnBreadTimeWormsOrAFullBoatAndTheShopOpensAfter()
    {
        Fresh.Menu();
        Play.Do("click Level1");
        // With the default prefs the food runs out at 30 s, so 30.1 s is just past the end.
        var screen = Play.Do("wait 30.1");
        Assert.Contains("EndText: Food ended.", screen);
        Assert.Contains("(paused)", screen);
        Play.Do("click ToMenu");
        // Going back to the menu after a run opens the shop and restores the time scale to 1.
        Assert.True(Find<ShopImageConverter>().shopPanel.activeSelf);
        Assert.Equal(1, Time.timeScale);

        Fresh.Menu(() => {
            PlayerPrefs.SetInt("worms", 3);
            PlayerPrefs.SetInt("bread", 2);
        });
        Play.Do("click Level1");
        // With 3 worms, three catches end the run; the unused bread is stored again and the three
        // fish are saved as JSON.
        Catch();
        Catch();
        Catch();
        Assert.Equal("Hooks ended.", GameManager.Instance.endText.text);
        Assert.Equal(2, PlayerPrefs.GetInt("bread"));
        Assert.Equal(3, ((List<object>) Json.Deserialize(PlayerPrefs.GetString("FishingCraftData"))).Count);

        Fresh.Menu(() => PlayerPrefs.SetInt("rod", 0));
        Play.Do("click Level1");
        while (Time.timeScale > 0) Catch();
        Assert.Equal("Ship filled.", GameManager.Instance.endText.text);
        Assert.True(Ach("6").Unlocked);
    }

    [Fact]
    public void ShopShowsTheCatchTwoAtATimeAndSellsIt()
    {
        Fresh.Menu(() => PlayerPrefs.SetString("FishingCraftData",
            "[{\"spriteName\":\"Carp\",\"mass\":2,\"value\":5},{\"spriteName\":\"Perch\",\"mass\":2.5,\"value\":8},{\"spriteName\":\"Carp\",\"mass\":3,\"value\":5}]"));
        var screen = Play.Do("click Shop");
        // Each price is mass × value: 2 × 5 = 10 for the first Carp and 2.5 × 8 = 20 for the
        // Perch.
        Assert.Contains("Price0: 10", screen);
        Assert.Contains("Price1: 20", screen);
        // Next moves the two-slot window by one item, so slot 0 shows the Perch (20) and slot 1
        // the second Carp (3 × 5 = 15).
        screen = Play.Do("click Next");
        Assert.Contains("Price0: 20", screen);
        Assert.Contains("Price1: 15", screen);
        Assert.Equal("Perch", Find<Shop>().shopImages[0].sprite.name);
        Assert.Contains("Price0: 10", Play.Do("click Previous"));

        // After Previous, Sell1 sells the Perch for 20 gold; the two Carps left fit in the window,
        // so Next is no longer shown.
        screen = Play.Do("click Sell1");
        Assert.Contains("Gold: 20", screen);
        Assert.Equal(new[] { "Carp", "Carp" }, GameInfo.Instance.sList.Select(f => f.spriteName));
        Assert.DoesNotContain("Next", screen);
    }

    [Fact]
    public void ShopUpgradesTheRodAndBuysWormsAndBreadWhileGoldLasts()
    {
        Fresh.Menu(() => PlayerPrefs.SetInt("PlayerGold", 150));
        Play.Do("click Shop");
        Play.Do("click Upgrade");
        Assert.Equal(2, GameInfo.charParam);
        Assert.True(Ach("9").Unlocked);
        // The upgrade costs 100, and the achievement 9 it unlocks pays 50 back: 150 − 100 + 50 =
        // 100.
        Assert.Equal(150 - 100 + 50, AchievementsManager.CurrentGold);
        Play.Do("click BuyWorms");
        Play.Do("click BuyBread");
        var screen = Play.Do("click BuyBread");
        Assert.Contains("Worms: 10", screen);
        Assert.Contains("BreadStock: 10", screen);
        Assert.Equal(20, AchievementsManager.CurrentGold);

        // Once gold runs low, the disabled overlays cover the Upgrade and BuyBread buttons, so
        // these clicks change neither the rod nor the gold.
        Assert.Equal("Upgrade is covered by UpgradeDisabled", Play.Do("click Upgrade"));
        Assert.Equal("BuyBread is covered by BuyBreadDisabled", Play.Do("click BuyBread"));
        Assert.Equal(2, GameInfo.charParam);
        Assert.Equal(20, AchievementsManager.CurrentGold);

        Assert.Contains("Level1", Play.Do("click Back"));
        Play.Do("click Level1");
        // The rod bought in the shop (charParam 2) gives the boat a capacity of 20 on the next
        // run.
        Assert.Equal(20, PlayerController.Instance.boat.capasity);
    }

    [Fact]
    public void ProfileWindowPausesShowsAchievementsAndPaysClaimedRewards()
    {
        Fresh.Menu(() => {
            PlayerPrefs.SetInt("AchProgress_1", 1);
            PlayerPrefs.SetInt("AchProgress_5", 10);
        });
        var screen = Play.Do("click Profile");
        Assert.Equal(0, Time.timeScale);
        // The profile window pauses the game and shows one panel per achievement, eight in all.
        Assert.Equal(8, screen.Split('\n').Count(line => line.StartsWith("panel:")));
        Assert.Contains("panel: colour (1, 0.8, 0.2), progress 1", screen);
        Assert.Contains("Description: Catch 10 fish, again and again", screen);

        // A panel set up again, as the notification is on each unlock, pays a claim once.
        Engine.Objects.Select(g => g.GetComponent<AchievementPanel>()).First(p => p?.achievement == Ach("1")).Setup(Ach("1"));
        // The first claim pays achievement 1's 20 gold once, even though its panel was set up
        // twice.
        Play.Do("click Reward");
        Assert.True(Ach("1").rewardReceived);
        Assert.Equal(20, AchievementsManager.CurrentGold);
        // The next Reward click pays achievement 5's 50 gold, since its stored progress of 10
        // equals its MaxProgress. It then moves that achievement to level 1, with a new goal of
        // 20.
        screen = Play.Do("click Reward");
        Assert.Equal(70, AchievementsManager.CurrentGold);
        Assert.Equal(1, Ach("5").currentLevel);
        Assert.Contains("Description: Catch 20 fish, again and again", screen);
        Assert.Contains("PlayerGold: 70", screen);

        // Escape closes the window, so its gold caption leaves the screen, and the time scale
        // returns to 1.
        Assert.DoesNotContain("PlayerGold", Play.Do("key escape"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void UnlocksAndLevelUpsShowForThreeSecondsAndLevelUpsPayGold()
    {
        Fresh.Menu(() => {
            PlayerPrefs.SetInt("PlayerGold", 100);
            PlayerPrefs.SetInt("PlayerXP", 10);
            PlayerPrefs.SetInt("PlayerLevel", 1);
        });
        Play.Do("click Shop");
        // The unlock notice is still shown at 2.8 s and gone at 3.0 s.
        Assert.Contains("Name: Better rod", Play.Do("click Upgrade"));
        Assert.Contains("Name: Better rod", Play.Do("wait 2.8"));
        Assert.DoesNotContain("Name:", Play.Do("wait 0.2"));

        Fresh.Menu(() => PlayerPrefs.SetInt("PlayerGold", 100));
        Play.Do("click Shop");
        Assert.Contains("Name: Better rod", Play.Do("click Upgrade"));
        // With no stored XP, the same upgrade leaves 100 − 100 + 50 = 50 gold. The level-up notice
        // comes after the unlock notice's 3 seconds and clears after its own 3 seconds.
        Assert.Equal(50, AchievementsManager.CurrentGold);
        Assert.Contains("Description: Your level now is: 2", Play.Do("wait 3.1"));
        Assert.DoesNotContain("Name:", Play.Do("wait 3"));
    }

    [Fact]
    public void DebugOverlayAddsProgressXPAndGold()
    {
        Fresh.Menu(debug: true);
        // GUI.Button matches a clicked caption by its beginning, so "9 :" presses the progress
        // button of achievement 9, which then reads 1/1.
        var screen = Play.Do("gui 9 :");
        Assert.Contains("gui: Achievements Debug Mode", screen);
        Assert.Contains("gui: 9 : 1/1", screen);
        Assert.Equal(1, Ach("9").CurrentProgress);

        // After achievement 9 unlocked, the XP caption starts with "20/40". Pressing it adds 10000
        // XP, giving 10020 and level 31.
        Play.Do("gui 20/40");
        Assert.Equal(10020, AchievementsManager.CurrentXP);
        Assert.Equal(31, AchievementsManager.CurrentLvl);
        var gold = AchievementsManager.CurrentGold;
        Play.Do("gui Gold:");
        Assert.Equal(gold + 10000, AchievementsManager.CurrentGold);
    }
}
