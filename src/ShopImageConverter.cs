/*
 * Looks up a shop sprite by name and, on Start, opens the shop panel once when GameInfo.shop is
 * set, then clears that flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopImageConverter : MonoBehaviour {

	public static ShopImageConverter Instance;
	public Sprite[] sprites;
	public string[] spriteNames;
	
	public GameObject shopPanel;
	
	private void Awake(){
		Instance = this;
	}
	
	private void Start () {
		
		if(GameInfo.shop){
			
			shopPanel.SetActive(true);
			
			GameInfo.shop = false;
		}
	}
	
	private void Update () {
		
	}
	
	public Sprite GetFish(string searchedSpriteName){
		// spriteNames[k] must name sprites[k]; FindIndex returns -1 for an unknown name.
		int index = Array.FindIndex(spriteNames, item => item.Equals(searchedSpriteName));
		return sprites[index];
	}
}
