/*
 * Each builder creates objects through Make, which puts them in the running scene, and sets the
 * scripts' fields before Engine.LoadScene wakes the new objects, so Awake and Start see those
 * values. Objects passed to Engine.Prefab leave the scene and serve only as templates for
 * Instantiate. Button listeners are closures over the scripts just made. Overlay records in covers
 * which overlay blocks which button, and both builders clear that map first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two scenes, "Menu" and "Game", built in code as Unity's scene files would hold them: objects,
/// components, inspector values, prefabs, button listeners and blank sprites.
/// </summary>
public static class Scenes
{
    /// <summary>The buttons that an overlay covers while it is active: a click there goes to the overlay.</summary>
    public static Dictionary<GameObject, GameObject> covers = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// These sprites are shared by both scenes across every load; their names appear in the
    /// screen's fish lines and, in the same order, in spriteNames.
    /// </summary>
    static Sprite[] fishSprites = { new Sprite("Carp"), new Sprite("Perch"), new Sprite("Shark") };
    static int[] goldForLvlUps = { 50, 100, 150, 200, 300 };
    static bool debug;

    public static void Register(bool debugOverlay)
    {
        debug = debugOverlay;
        // Each load of a scene calls its builder again, so every load makes fresh objects.
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Game", Game);
    }

    static void Menu()
    {
        // The keys are buttons of the scene being left, which the load has already destroyed.
        covers.Clear();
        var achievementsUI = Make<AchievementsUI>("AchievementsUI");
        var ui = achievementsUI.transform;
        achievementsUI.debug = debug;
        // The panel and its Reward button are built first and then taken out of the scene
        // together, since Prefab also removes children. Both profile windows get this one
        // template.
        var panelPrefab = Panel("Achievement", null);
        panelPrefab.rewardButton = Make<Button>("Reward", panelPrefab.transform);
        Label("RewardGold", panelPrefab.rewardButton.transform);
        Engine.Prefab(panelPrefab.gameObject);
        achievementsUI.profileWindowHorizontal = ProfileWindow("ProfileHorizontal", ui, panelPrefab);
        achievementsUI.profileWindowVertical = ProfileWindow("ProfileVertical", ui, panelPrefab);
        achievementsUI.notification = Panel("Notification", ui);
        Button("Profile", ui, achievementsUI.ShowProfileWindow);

        Make<GameInfo>("GameInfo").goldForLvlUps = goldForLvlUps;
        var gameMenu = Make<GameMenu>("GameMenu");
        var levelLoader = gameMenu.gameObject.AddComponent<GameInfoLevelLoader>();

        var gold = Label("Gold", null);
        gold.gameObject.AddComponent<GoldText>();
        var exp = Label("XP", null);
        exp.gameObject.AddComponent<ExpText>().expText = exp;
        var playerLevel = Label("Level", null);
        Label("Bread", null).gameObject.AddComponent<FoodText>();

        var levelsPanel = Make("Levels", null);
        for (int i = 1; i <= 3; i++) {
            // A copy is made on each pass; otherwise the lambdas would all share i and see 4 once
            // the loop ends.
            int level = i;
            Button("Level" + level, levelsPanel.transform, () => {
                // The level is handed over before the scene change is asked for.
                levelLoader.LoadLevel(level);
                gameMenu.LoadScene("Game");
            });
        }

        var shopPanel = Make("ShopPanel", null);
        var shop = Make<Shop>("Shop");
        shop.shopPanel = shopPanel;
        shop.levelsPanel = levelsPanel;
        shop.goldText = gold;
        shop.lvlText = playerLevel;
        // There are five upgrade prices. The consumable prices go by index, 0 for worms and 1 for
        // bread, as in the buy loop below.
        shop.upgradeParamTable = new[] { 50, 100, 200, 400, 800 };
        shop.buyConsumables = new[] { 20, 30 };
        Button("Shop", levelsPanel.transform, shop.ShopButton);
        shop.shopFishes = new GameObject[2];
        shop.shopImages = new Image[2];
        shop.buttonCosts = new Text[2];
        for (int i = 0; i < 2; i++) {
            int slot = i;
            shop.shopFishes[i] = Make("Fish" + i, shopPanel.transform);
            shop.shopImages[i] = shop.shopFishes[i].AddComponent<Image>();
            // Each Price label sits under its Sell button, which sits under the slot's Fish
            // object, so hiding a slot hides both.
            shop.buttonCosts[i] = Label("Price" + i, Button("Sell" + i, shop.shopFishes[i].transform, () => shop.Sell(slot)).transform);
        }
        shop.forwardBackShopButtons = new[] {
            Button("Next", shopPanel.transform, shop.ShopForward).gameObject,
            Button("Previous", shopPanel.transform, shop.ShopBack).gameObject
        };
        var upgrade = Button("Upgrade", shopPanel.transform, () => shop.UpgradeButton(0));
        shop.upgradeButtonEnabled = upgrade.gameObject;
        shop.upgradeButtonText = Label("UpgradePrice", upgrade.transform);
        // The overlay starts active, so Upgrade is covered until something hides UpgradeDisabled.
        shop.upgradeButtonDisabled = Overlay(upgrade);
        shop.charParamText = Label("Rod", shopPanel.transform);
        shop.buyButtonsEnabled = new GameObject[2];
        shop.buyButtonsDisabled = new GameObject[2];
        shop.buyButtonTexts = new Text[2];
        shop.charConsumableTexts = new Text[2];
        string[] consumables = { "Worms", "BreadStock" };
        for (int i = 0; i < 2; i++) {
            int item = i;
            // Index 0 is BuyWorms and 1 is BuyBread, matching buyConsumables and the Worms and
            // BreadStock labels.
            var buy = Button(i == 0 ? "BuyWorms" : "BuyBread", shopPanel.transform, () => shop.BuyButton(item));
            shop.buyButtonsEnabled[i] = buy.gameObject;
            shop.buyButtonTexts[i] = Label(buy.gameObject.name + "Price", buy.transform);
            shop.buyButtonsDisabled[i] = Overlay(buy);
            shop.charConsumableTexts[i] = Label(consumables[i], shopPanel.transform);
        }
        Button("Back", shopPanel.transform, shop.BackFromShopButton);
        // The panel is hidden after it is filled, so its children are inactive in the hierarchy:
        // Click cannot find them and Screen omits them until the panel is shown.
        shopPanel.SetActive(false);

        var imageConverter = Make<ShopImageConverter>("ShopImageConverter");
        imageConverter.sprites = fishSprites;
        // This gives Carp, Perch and Shark, in the order of sprites.
        imageConverter.spriteNames = Array.ConvertAll(fishSprites, sprite => sprite.name);
        imageConverter.shopPanel = shopPanel;
    }

    static void Game()
    {
        covers.Clear();
        Make<GameInfo>("GameInfo").goldForLvlUps = goldForLvlUps;
        var gameMenu = Make<GameMenu>("GameMenu");
        // Both end panels are children of GameMenu and start hidden, so the only ToMenu button
        // Click can find is on a panel that has been shown.
        gameMenu.winPanel = Make("WinPanel", gameMenu.transform);
        var endText = Label("EndText", gameMenu.winPanel.transform);
        gameMenu.losePanel = Make("LosePanel", gameMenu.transform);
        Label("LoseText", gameMenu.losePanel.transform).text = "The sharks took your hearts.";
        foreach (var panel in new[] { gameMenu.winPanel, gameMenu.losePanel }) {
            Button("ToMenu", panel.transform, () => gameMenu.LoadScene("Menu"));
            panel.SetActive(false);
        }

        var wormsText = Label("Worms", null);
        var foodText = Label("Food", null);
        foodText.gameObject.AddComponent<ConsumingFoodText>();
        Make<AudioSource>("MMusic");

        var gameManager = Make<GameManager>("GameManager");
        gameManager.gameObject.AddComponent<AudioSource>();
        gameManager.wormsText = wormsText;
        gameManager.foodText = foodText;
        gameManager.endText = endText;
        gameManager.maxBreadConsume = 5;
        gameManager.secondsPerBread = 10;
        gameManager.baseTimePerLevel = 30;
        gameManager.menuFast = new AudioClip("MenuFast");
        gameManager.catchSound = new AudioClip("Catch");
        gameManager.eatSound = new AudioClip("Eat");

        // The player stands at (0, 3). The rope and hook below are offsets from it, so the hook is
        // at (0, 2) in the world.
        var player = Make<PlayerController>("Player", null, 0, 3);
        var boat = gameManager.boat = player.boat = player.gameObject.AddComponent<Boat>();
        boat.capasityTable = player.gameObject.AddComponent<CapasityTable>();
        boat.capasityTable.capasities = new[] { 10, 15, 20, 30, 40 };
        boat.boatCapasitySlider = Make<Slider>("Load");
        boat.boatCapasityText = Label("LoadText", null);
        player.rope = Make("Rope", player.transform, 0, -0.5f);
        player.hook = Make("Hook", player.transform, 0, -1);
        player.hook.tag = "Hook";
        player.hook.AddComponent<Hook>();
        player.hook.AddComponent<SpriteRenderer>();
        player.hook.AddComponent<Collider2D>().size = new Vector2(0.6f, 0.6f);
        player.hp = 3;
        // Three root Heart objects match hp 3; Screen counts the active ones.
        player.hpImages = new[] { Make("Heart", null), Make("Heart", null), Make("Heart", null) };
        player.playerBorderPosition = new Vector2(-8, 8);
        player.ropeBorderPosition = new Vector2(0, -1);
        player.boatBaseSpeed = 2;
        player.boatScaleSpeed = 0.5f;
        player.ropeBaseSpeed = 1;
        player.ropeScaleSpeed = 0.25f;
        player.ropeBaseScale = 1;
        player.scaleMultiplier = 0.5f;
        player.defaultWorms = 10;

        var spawner = Make<FishSpawner>("FishSpawner");
        // Value and experience per kind: Carp 5 and 5, Perch 8 and 6, the shark 0 and 0. Each is a
        // prefab, out of the scene until it is instantiated.
        spawner.fishes = new[] { Fish(fishSprites[0], 5, 5), Fish(fishSprites[1], 8, 6), Fish(fishSprites[2], 0, 0) };
        // The flag is set on the prefab, so every copy made from it carries it.
        spawner.fishes[2].GetComponent<Fish>().shark = true;
        // These are parallel to fishes: one half carp, three tenths perch and one fifth shark,
        // summing to 1.
        spawner.probabilities = new[] { 0.5f, 0.3f, 0.2f };
        spawner.BorderX = new Vector2(-10, 10);
        spawner.BorderY = new Vector2(-4.5f, 0);
        spawner.maxFishes = 5;
        spawner.spawnPause = 2;
        spawner.speedBase = 1;
        spawner.speedScale = 0.5f;
        spawner.backSpeedEpsilon = spawner.forwardSpeedEpsilon = 0.2f;
        spawner.massBase = 1;
        spawner.massScale = 1;
        spawner.backMassEpsilon = spawner.forwardMassEpsilon = 0.5f;
        // Two boxes, 2 wide and 20 tall, sit at x = -12 and 12, y = -2. They cover x from -13 to
        // -11 and from 11 to 13, just outside the spawn border of -10 to 10.
        foreach (var x in new[] { -12, 12 })
            Make<FishDestroyer>("FishDestroyer", null, x, -2).gameObject.AddComponent<Collider2D>().size = new Vector2(2, 20);
    }

    /// <summary>
    /// Builds one fish template (tag, values, sprite and a 1.5 by 0.8 trigger box), then takes it
    /// out of the scene.
    /// </summary>
    static GameObject Fish(Sprite sprite, float value, float expValue)
    {
        var fish = Make<Fish>(sprite.name);
        fish.gameObject.tag = "Fish";
        fish.value = value;
        fish.expValue = expValue;
        fish.isLeft = true;
        fish.scaleMultiplier = 0.2f;
        fish.baseScale = 0.4f;
        fish.gameObject.AddComponent<SpriteRenderer>().sprite = sprite;
        fish.gameObject.AddComponent<Collider2D>().size = new Vector2(1.5f, 0.8f);
        Engine.Prefab(fish.gameObject);
        return fish.gameObject;
    }

    /// <summary>
    /// Used for the achievement template and for the notification. lockedColor and unlockedColor go
    /// to the panel's script, while Screen prints the Image colour and the Progress fill.
    /// </summary>
    static AchievementPanel Panel(string name, Transform parent)
    {
        var panel = Make<AchievementPanel>(name, parent);
        panel.gameObject.AddComponent<Image>();
        panel.lockedColor = new Color(0.5f, 0.5f, 0.5f, 1);
        panel.unlockedColor = new Color(1, 0.8f, 0.2f, 1);
        panel.nameField = Label("Name", panel.transform);
        panel.descriptionField = Label("Description", panel.transform);
        panel.progressImage = Make<Image>("Progress", panel.transform);
        return panel;
    }

    static ProfileWindow ProfileWindow(string name, Transform parent, AchievementPanel panelPrefab)
    {
        var window = Make<ProfileWindow>(name, parent);
        window.playerLvlField = Label("PlayerLevel", window.transform);
        window.playerXPField = Label("PlayerXP", window.transform);
        window.playerGoldField = Label("PlayerGold", window.transform);
        window.achievementsContainer = Make("Achievements", window.transform);
        window.achievementPrefab = panelPrefab;
        // Windows start hidden, so their fields stay off the screen until a window is shown.
        window.gameObject.SetActive(false);
        return window;
    }

    static GameObject Overlay(Button button)
    {
        // The overlay is named after the button plus Disabled, as in UpgradeDisabled, and is
        // placed beside the button under the same parent.
        var overlay = Make(button.gameObject.name + "Disabled", button.transform.parent);
        overlay.AddComponent<Image>();
        covers[button.gameObject] = overlay;
        return overlay;
    }

    static Button Button(string name, Transform parent, Action onClick)
    {
        var button = Make<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    static Text Label(string name, Transform parent)
    {
        return Make<Text>(name, parent);
    }

    static T Make<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component, new()
    {
        // x and y are offsets from the parent, or world coordinates for a root object.
        return Make(name, parent, x, y).AddComponent<T>();
    }

    static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        // The parent is set before the offset because SetParent keeps the world position. In the
        // other order, the hook at (0, -1) under the player at (0, 3) would end up at a local (0,
        // -4).
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }
}
