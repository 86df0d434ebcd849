/*
 * Persistent singleton that owns the profile window and the popup notification. Start picks the
 * window by screen orientation, loads achievement data and subscribes to unlock and level-up
 * events; each event starts a coroutine that shows the shared notification panel for three
 * real-time seconds. Opening the profile pauses the game by setting timeScale to 0 and closing
 * restores the earlier scale; Escape closes it. A debug OnGUI overlay lists achievements and adds
 * progress, XP or gold on click.
 */
using System.Collections;
using UnityEngine;

public class AchievementsUI : MonoBehaviour {
    public static AchievementsUI Instance;
    public ProfileWindow profileWindowHorizontal;
    public ProfileWindow profileWindowVertical;
    
    private ProfileWindow profileWindow;
    public AchievementPanel notification;
    public bool debug;
    
    private Vector2 scrollPos;

    void Awake() {
        // A later copy of this object, such as one from a reloaded scene, destroys itself so the
        // first keeps its event subscriptions.
        if (Instance != null) {
            Destroy(gameObject);
        }
        else {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    
    void Start() {
        
        // Chosen once here: a taller-than-wide screen gets the vertical window, and later rotation
        // does not switch it.
        profileWindow = Screen.height > Screen.width ? profileWindowVertical : profileWindowHorizontal;
        
        notification.gameObject.SetActive(false);
        AchievementsManager.LoadAchievements();
        AchievementsManager.OnUnlock += ShowNotify;
        AchievementsManager.OnLevelUp += ShowLevelUpNotify;
    }

    private void Update() {
        
        if(Input.GetKeyDown(KeyCode.Escape)) CloseProfileWindow();
    }

    IEnumerator ShowNotification(Achievement ach) {
        // A notice waits for the one on screen, so an unlock and a level-up in one call both show.
        while (notification.gameObject.activeSelf) yield return null;
        notification.Setup(ach);
        notification.gameObject.SetActive(true);
        // Real time is used so the popup still closes while the profile window holds timeScale at
        // 0.
        var start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + 3f) {
            yield return null;
        }
        notification.gameObject.SetActive(false);
    }

    public void ShowNotify(Achievement ach) {
        StartCoroutine(ShowNotification(ach));
    }

    public void ShowLevelUpNotify(int level) {
        // The level-up popup reuses the achievement panel with a throwaway Achievement that is
        // never added to the manager's list.
        Achievement a = new Achievement();
        a.name = "Level Up!";
        a.description = "Your level now is: " + (level + 1);
        a.rewardedXP = 0;
        StartCoroutine(ShowNotification(a));
    }

    private float tempTScale = 1;
    public void ShowProfileWindow() {
        // Without this guard a second open would store the already-zeroed timeScale in tempTScale,
        // and closing would leave the game paused.
        if (profileWindow.gameObject.activeSelf) return;
        profileWindow.gameObject.SetActive(true);
        profileWindow.Setup();
        // Saved before zeroing so closing returns to any prior scale, for example 0.5.
        tempTScale = Time.timeScale;
        Time.timeScale = 0;
    }

    public void CloseProfileWindow() {
        if (!profileWindow.gameObject.activeSelf) return;
        profileWindow.gameObject.SetActive(false);
        Time.timeScale = tempTScale;
    }
	
	#region DEBUG
	
	void OnGUI() {
		if (!debug) return;
        GUI.Label(new Rect(0, 0, 100, 50), "Achievements Debug Mode");
        if (AchievementsManager.achs.Count > 0) {
            // The content height of 30 per entry matches the button rows drawn below.
            scrollPos = GUI.BeginScrollView(new Rect(0, 50, Screen.width / 5, Screen.height / 2), scrollPos, new Rect(0, 0, Screen.width / 5, 30 * AchievementsManager.achs.Count), false, true);
            for (int i = 0; i < AchievementsManager.achs.Count; i++) {
                if (GUI.Button(new Rect(0, 30 * i, Screen.width / 5, 30), AchievementsManager.achs[i].id + " : " + AchievementsManager.achs[i].CurrentProgress + "/" + AchievementsManager.achs[i].MaxProgress)) {
                    // Routed through the manager so debug clicks fire unlock events and XP rewards
                    // as in play.
                    AchievementsManager.AddProgress(AchievementsManager.achs[i].id, 1);
                }
            }
            GUI.EndScrollView(true);
        }

        if (GUI.Button(new Rect(Screen.width - Screen.width / 5, 0, Screen.width / 5, 50), AchievementsManager.CurrentXP + "/" + AchievementsManager.XPToNextLevel + "\n Player Level: " + (AchievementsManager.CurrentLvl + 1))) {
            AchievementsManager.AddXP(10000);
            Debug.Log("Added 10000 XP");
        }

        if (GUI.Button(new Rect(Screen.width - Screen.width / 5, 50, Screen.width / 5, 50), "Gold: " + AchievementsManager.CurrentGold)) {
            AchievementsManager.AddGold(10000);
            Debug.Log("Added 10000 Gold");
        }
    }
	
	#endregion // DEBUG
}
