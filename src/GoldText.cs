using UnityEngine;
using UnityEngine.UI;

public class GoldText : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Set once at Start, so later gold changes are not shown until the object starts again.
        gameObject.GetComponent<Text>().text = AchievementsManager.CurrentGold.ToString();
	}

    // Update is called once per frame
    void Update () {
	
	}
}
