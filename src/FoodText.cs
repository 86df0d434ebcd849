using UnityEngine;
using UnityEngine.UI;

public class FoodText : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}

    // Update is called once per frame
    void Update () {
        // Shows the stored bread stock, which excludes the bread taken for the current run.
        gameObject.GetComponent<Text>().text = GameInfo.charConsumables[1].ToString();
    }
}
