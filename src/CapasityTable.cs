using UnityEngine;

public class CapasityTable : MonoBehaviour {

    /// <summary>
    /// Boat capacities, indexed by the rod level GameInfo.charParam.
    /// </summary>
    public int[] capasities;

 
	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update () {
	
	}
}
