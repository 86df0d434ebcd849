using UnityEngine;
using UnityEngine.UI;

public class ConsumingFoodText : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update () {
        // Reads the current run's bread every frame, so the scene must have a GameManager.
        gameObject.GetComponent<Text>().text = GameManager.Instance.currentFood.ToString();
    }
}
