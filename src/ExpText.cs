using UnityEngine;
using UnityEngine.UI;


public class ExpText : MonoBehaviour {

    public Text expText;

	// Use this for initialization
	void Start () {
        UpdateExpText();
    }

    // Update is called once per frame
    void Update () {
	
	}

   /// <summary>
   /// Runs only from Start and when called, so the text does not follow XP changes by itself.
   /// </summary>
   public void UpdateExpText()
    {
        expText.text = AchievementsManager.CurrentXP.ToString()+"/"+ AchievementsManager.XPToNextLevel.ToString();
    }
}
