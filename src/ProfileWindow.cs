/*
 * Rebuilds the profile view: one AchievementPanel per entry in AchievementsManager.achs plus the
 * player's XP, level and gold, discarding the panels of the previous call each time Setup runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProfileWindow : MonoBehaviour {
	public Text playerLvlField;
	public Text playerXPField;
	public Text playerGoldField;
	public GameObject achievementsContainer;
	public AchievementPanel achievementPrefab;
	private List<AchievementPanel> achievementPanels = new List<AchievementPanel>();
	
	public void Setup() {
		// Clean up and instantiate the panels again.
		if (achievementPanels.Count > 0) {
			foreach (var panel in achievementPanels) {
				Destroy(panel.gameObject);
			}
		}
		// Destroy is deferred, so clearing the list right away keeps old panels out of the next
		// rebuild.
		achievementPanels.Clear();
		for (int i = 0; i < AchievementsManager.achs.Count; i++) {
			var newPanel = Instantiate(achievementPrefab);
			newPanel.transform.SetParent(achievementsContainer.transform);
			// SetParent keeps world scale by default, so the scale is reset to match the prefab
			// inside the container.
			newPanel.transform.localScale = Vector3.one;
			newPanel.Setup(AchievementsManager.achs[i]);
			achievementPanels.Add(newPanel);
			// These fields are set inside the loop, so with no achievements they keep their old
			// text.
			playerXPField.text = AchievementsManager.CurrentXP + " / " + AchievementsManager.XPToNextLevel;
			playerLvlField.text = (AchievementsManager.CurrentLvl + 1).ToString();
			playerGoldField.text = AchievementsManager.CurrentGold.ToString();
		}
	}
}
