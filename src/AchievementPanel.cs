/*
 * Fills one achievement row, or the unlock popup, from an Achievement: name, formatted
 * description, a locked or unlocked tint, a progress fill and a claim button labelled with the
 * gold reward. Claiming stores the reward flag, adds the gold through AchievementsManager, may
 * move the achievement to its next level, and then asks the enclosing ProfileWindow to rebuild,
 * which runs Setup again on fresh panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementPanel : MonoBehaviour {
    public Text nameField;
    public Text descriptionField;
    public Color lockedColor;
    public Color unlockedColor;
    public Achievement achievement;
    public Button rewardButton;
    public Image progressImage;
    
    public void Setup(Achievement ach) {
        if (nameField != null)
            nameField.text = ach.name;
        if (descriptionField != null)
            descriptionField.text = ach.Description;
        // The root Image is fetched with no null check, so the prefab needs an Image on its root
        // object.
        GetComponent<Image>().color = ach.Unlocked ? unlockedColor : lockedColor;
        achievement = ach;
        if (rewardButton != null) {
            // The button appears only for an unlocked, unclaimed achievement that pays gold; one
            // with zero gold never shows it.
            if(!ach.rewardReceived && ach.Unlocked && ach.RewardedGold > 0) {
                rewardButton.gameObject.SetActive(true);
                rewardButton.GetComponentInChildren<Text>().text = "+" + ach.RewardedGold;
                // A panel set up again (the notification on each unlock) keeps only this listener.
                rewardButton.onClick.RemoveAllListeners();
                rewardButton.onClick.AddListener(() => {
                    ach.rewardReceived = true;
                    AchievementsManager.AddGold(ach.RewardedGold);
                    rewardButton.gameObject.SetActive(false);
                    // && binds tighter than ||, so a repeated FUNCTION achievement always
                    // advances, while a MANUAL one advances only while currentLevel is below the
                    // achLevels count, whether or not it is repeated; advancing clears
                    // rewardReceived so the next level can be claimed.
                    if(ach.repeated && ach.calculatingMethod == Achievement.CalculatingMethod.FUNCTION || 
                       ach.calculatingMethod == Achievement.CalculatingMethod.MANUAL && ach.currentLevel < ach.achLevels.Count) {
                        ach.rewardReceived = false;
                        ach.NextLevel();
                    }
                    GetComponentInParent<ProfileWindow>().Setup();
                });
            } else {
                rewardButton.gameObject.SetActive(false);
            }
        }
        // The cast to float comes before the division so that, for example, 3 of 10 gives 0.3
        // rather than the integer result 0.
        if(progressImage != null)
            progressImage.fillAmount = (float) ach.CurrentProgress/ach.MaxProgress;
    }
}
