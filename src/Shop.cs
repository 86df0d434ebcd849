/*
 * Shop screen for selling caught fish, buying consumables and upgrading the character parameter.
 * Caught fish in GameInfo.Instance.sList show two at a time in a ring offset by sdvig; selling
 * turns mass × value into gold through AchievementsManager and removes the fish. Purchases spend
 * gold through AchievementsManager.RemoveGold, and after each change the texts and disabled-button
 * overlays are refreshed from the current gold.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour {
	
	public GameObject shopPanel;
	public GameObject levelsPanel;
	public GameObject[] forwardBackShopButtons;

	public GameObject[] shopFishes;
	public Image[] shopImages;
	public Text[] buttonCosts;
	
	public Text goldText;
	public Text lvlText;


	
	public Text upgradeButtonText;
	public Text[] buyButtonTexts;
	
	
	
	public int[] upgradeParamTable;
	public int[] buyConsumables;
	
	public GameObject upgradeButtonEnabled;
	public GameObject upgradeButtonDisabled;
	public GameObject[] buyButtonsEnabled;
	public GameObject[] buyButtonsDisabled;
	

	public Text charParamText;
	public Text[] charConsumableTexts;
	public int sdvig;

	private void Start () {
		UpdateShopSprites();
		UpdateShopTexts();
		UpdateDisabledButtons();
	}
	
	private void Update () {
		
	}
	
	public void ShopButton() {
		shopPanel.SetActive(true);
		levelsPanel.SetActive(false);
		UpdateShopSprites();
		UpdateShopTexts();
		UpdateDisabledButtons();
	}
	
	public void BackFromShopButton() {
		shopPanel.SetActive(false);
		levelsPanel.SetActive(true);

	}
	
	public void UpdateShopSprites() {
		UpdateForwardBackShopButtons();

		for (int i = 0; i < 2; i++) {
			int index = i + sdvig;
			// The count check keeps % from dividing by zero on an empty list. C# % keeps the sign,
			// so a negative result gets Count added; with Count 3, sdvig 4 and slot 1, the index
			// is 5 % 3 = 2.
			if (GameInfo.Instance.sList.Count != 0)
				index %= GameInfo.Instance.sList.Count;
			if (index < 0)
				index += GameInfo.Instance.sList.Count;
			// A slot shows only when the list has more than i fish, so with a single fish the
			// second slot stays hidden.
			if (GameInfo.Instance.sList.Count > i) {
				shopFishes[i].SetActive(true);
				shopImages[i].sprite = ShopImageConverter.Instance.GetFish(GameInfo.Instance.sList[index].spriteName);
				buttonCosts[i].text = ((int)(GameInfo.Instance.sList[index].mass * GameInfo.Instance.sList[index].value)).ToString();
			}
			else {
				shopFishes[i].SetActive(false);
			}
		}
	}

	public void ShopForward() {
		sdvig++;
		UpdateShopSprites();
	}
	public void ShopBack() {
		// Going back from 0 wraps to the last fish: with 3 fish, sdvig 0 becomes 2.
		sdvig = MinusMinus(sdvig);
		UpdateShopSprites();
	}
	
	public void Sell(int i) {
		// The same mapping as the display, so a slot sells the fish it shows; after RemoveAt the
		// same sdvig points at the next fish.
		int index = (i + sdvig) % (GameInfo.Instance.sList.Count);
       	if (index < 0)
			index += GameInfo.Instance.sList.Count;
		
		AchievementsManager.AddGold((int)(GameInfo.Instance.sList[index].mass * GameInfo.Instance.sList[index].value));
		UpdateGoldExp();
		GameInfo.Instance.sList.RemoveAt(index);
		GameInfo.Instance.SaveCatch();
		UpdateShopSprites();
		UpdateDisabledButtons();
	}

	public void UpdateForwardBackShopButtons(){
		// The arrows show only when there are more fish than slots.
		if (GameInfo.Instance.sList.Count <= shopFishes.Length) {
			forwardBackShopButtons[0].SetActive(false);
			forwardBackShopButtons[1].SetActive(false);
		}
		else {
			forwardBackShopButtons[0].SetActive(true);
			forwardBackShopButtons[1].SetActive(true);
		}
	}

	public void UpdateGoldExp() {
		goldText.text = AchievementsManager.CurrentGold.ToString();
		lvlText.text = (AchievementsManager.CurrentLvl + 1).ToString();
	}
	
	public void UpgradeButton(int i) {
		// The price is read before charParam increments, so table entry k is the cost of going
		// from k to k+1.
		AchievementsManager.RemoveGold(upgradeParamTable[GameInfo.charParam]);
		GameInfo.charParam++;
		UpdateParamTexts();
		GameInfo.Instance.SaveCharParams();
		UpdateDisabledButtons();
		AchievementsManager.AddProgress("9", 1);
	}
	
	public void UpdateParamTexts() {
		charParamText.text = GameInfo.charParam.ToString();
		// Reading the table needs charParam below its length; at the last entry the upgrade button
		// is hidden.
		upgradeButtonText.text = upgradeParamTable[GameInfo.charParam].ToString();
		if (GameInfo.charParam >= upgradeParamTable.Length - 1) {
			upgradeButtonEnabled.SetActive(false);
		}
		UpdateGoldExp();
	}
	
	public void BuyButton(int i) {
		
		// Slot 0 gives 10 units and slot 1 gives 5; slot 0 is the worm count used by
		// PlayerController.
		GameInfo.charConsumables[i] += 10 - 5*i;
		AchievementsManager.RemoveGold(buyConsumables[i]);
		UpdateConsumableTexts();
		GameInfo.Instance.SaveConsumables();
		UpdateDisabledButtons();
	}
	
	public void UpdateConsumableTexts() {
		for (int i = 0; i < charConsumableTexts.Length; i++) {
			charConsumableTexts[i].text = GameInfo.charConsumables[i].ToString();
			buyButtonTexts[i].text = buyConsumables[i].ToString();
		}
        UpdateGoldExp();
	}

	public void UpdateShopTexts() {
		UpdateGoldExp();
		UpdateParamTexts();
		UpdateConsumableTexts();
	}

	public int MinusMinus(int i) {
		// Adding Count before % keeps the result non-negative: 0 with 4 fish gives 3; an empty
		// list divides by zero.
		return (i - 1 + GameInfo.Instance.sList.Count) % GameInfo.Instance.sList.Count;
	}

	public void UpdateDisabledButtons() {
		// Each disabled overlay shows while gold is below that button's price.
		if (AchievementsManager.CurrentGold >= upgradeParamTable[GameInfo.charParam]) {
			upgradeButtonDisabled.SetActive(false);
		}
		else {
			upgradeButtonDisabled.SetActive(true);
		}

		for (int i = 0; i < GameInfo.charConsumables.Length; i++) {
			if (AchievementsManager.CurrentGold >= buyConsumables[i]) {
				buyButtonsDisabled[i].SetActive(false);
			}
			else {
				buyButtonsDisabled[i].SetActive(true);
			}
		}
	}
}
