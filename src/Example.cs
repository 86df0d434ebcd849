using UnityEngine;

public class Example : MonoBehaviour {

    GameManagmentHelper gm;

    int level = 1;
    int exp;
    int i;
    float money;
    int items;


    // Use this for initialization
    void Start () {
        gm = new GameManagmentHelper();
        // lifeTime 54000 over gcTime 200 gives M = 270; the award is linear, with a single
        // coefficient of 5 per action.
        gm.init(54000, 200, 20, 450, GameManagmentHelper.AWARD_LINEAR, new float[] { 5 });
    }

    // Update is called once per frame
    void Update () {
	
	}
}
