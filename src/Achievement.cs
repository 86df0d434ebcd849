using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class Achievement {
	public enum CalculatingMethod
	{
		[XmlEnum("MANUAL")] MANUAL,
		[XmlEnum("FUNCTION")] FUNCTION
	}
	public string id = "id";
	public string name = "name";
	public string description = "description";
	public int maxProgress = 1;
	public int rewardedXP;
	public int rewardedGold;

	//reward info
	public List<AchievementLevel> achLevels = new List<AchievementLevel>(1);

	//repeat info
	public bool repeated;
	public CalculatingMethod calculatingMethod;
	/// <summary>
	/// For FUNCTION achievements the progress, gold and XP of the next level come from
	/// MathUtils.QuadFunc with these A, B, C, Z and power values, fed currentLevel + 1.
	/// </summary>
	public int progressAMod = 1;
	public int progressBMod;
	public int progressCMod;
	public int progressPow = 2;
	public int progressZMod;
	public int goldAMod = 1;
	public int goldBMod;
	public int goldCMod;
	public int goldPow = 2;
	public int goldZMod;
	public int xpAMod = 1;
	public int xpBMod;
	public int xpCMod;
	public int xpPow = 2;
	public int xpZMod;

	/// <summary>
	/// Returns formatted description.
	/// </summary>
	/// <value>The description.</value>
	public string Description {get { return FormattedDescription(description);}}
	/// <summary>
	/// Shortcut to save active progress to PlayerPrefs.
	/// </summary>
	/// <value>The current progress.</value>
	[XmlIgnore] public int CurrentProgress {
		// Keys include the id, so renaming an id starts its progress from zero.
		get { return PlayerPrefs.GetInt("AchProgress_" + id, 0); }
		private set { PlayerPrefs.SetInt("AchProgress_" + id, value); }
	}
	/// <summary>
	/// Returns reward status, true = reward received
	/// </summary>
	/// <value><c>true</c> if the reward was received; otherwise, <c>false</c>.</value>
	[XmlIgnore] public bool rewardReceived {
		// Stored as an int: 0 is false and any other value true.
		get { return PlayerPrefs.GetInt("AchReward_" + id, 0) == 0? false:true; }
		set { PlayerPrefs.SetInt("AchReward_" + id, value? 1:0); }
	}
	/// <summary>
	/// Returns last saved achievement level.
	/// </summary>
	/// <value>The current level.</value>
	[XmlIgnore] public int currentLevel {
		get { return PlayerPrefs.GetInt("AchLevel_" + id, 0); }
		private set { PlayerPrefs.SetInt("AchLevel_" + id, value); }
	}
	/// <summary>
	/// Returns calculated max progress, if achievemnt is repeated, can't be changed outside.
	/// </summary>
	/// <value>The max progress.</value>
	[XmlIgnore] public int MaxProgress {get { return repeated? nextProgress:maxProgress; }}
	/// <summary>
	/// Returns rewarded experience.
	/// </summary>
	/// <value>The rewarded xp.</value>
	public int RewardedXP {get { return repeated? nextXP : rewardedXP; }}
	/// <summary>
	/// Returns rewarded gold.
	/// </summary>
	/// <value>The rewarded gold.</value>
	public int RewardedGold {get { return repeated? nextGold : rewardedGold; }}
	/// <summary>
	/// Shortcut for manager to check, if achievement unlocked.
	/// </summary>
	/// <value><c>true</c> if unlocked; otherwise, <c>false</c>.</value>
	public bool Unlocked {get { return CurrentProgress >= MaxProgress; }}
	/// <summary>
	/// Next progress cost.
	/// </summary>
	/// <value>The next progress.</value>
	[XmlIgnore] public int nextProgress {get { return calculatingMethod == CalculatingMethod.MANUAL
				? (currentLevel < achLevels.Count? achLevels[currentLevel].progress : 0) 
				: MathUtils.QuadFunc (progressAMod, progressBMod, progressCMod, currentLevel + 1, progressZMod, progressPow); }}
	[XmlIgnore] public int nextGold {get { return calculatingMethod == CalculatingMethod.MANUAL
				? (currentLevel < achLevels.Count? achLevels[currentLevel].gold : 0) 
				: MathUtils.QuadFunc (goldAMod, goldBMod, goldCMod, currentLevel + 1, goldZMod, goldPow); }}
	[XmlIgnore] public int nextXP {get { return calculatingMethod == CalculatingMethod.MANUAL
				? (currentLevel < achLevels.Count? achLevels[currentLevel].xp : 0) 
				: MathUtils.QuadFunc (xpAMod, xpBMod, xpCMod, currentLevel + 1, xpZMod, xpPow); }}

	#region methods

	/// <summary>
	/// Add some progress to Achievement.
	/// </summary>
	/// <param name="count">Count.</param>
	public void AddProgress(int count) {
		// Progress is never capped; it can exceed MaxProgress and carries over to the next level.
		CurrentProgress += count;
	}

	/// <summary>
	/// Next repeat level.
	/// </summary>
	public void NextLevel() {
		currentLevel++;
	}

	/// <summary>
	/// Formatting description to display properties
	/// </summary>
	/// <returns>The description.</returns>
	/// <param name="text">Text.</param>
	private string FormattedDescription(string text) {
		string r = text;
		if (text.Contains("$progress"))
		{
			// Inserts MaxProgress, so the text follows the current level for repeated
			// achievements.
			r = text.Replace("$progress", MaxProgress.ToString());
		}
		return r;
	}

	#endregion
}
