/*
 * Tracks caught mass in the boat against a capacity that GameInfo.charParam selects from
 * CapasityTable, showing both on a slider and a label; GameManager ends the run once mass exceeds
 * capacity.
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using UnityEngine.SceneManagement;
using Assets;
using System;

public class Boat : MonoBehaviour {

    public float capasity;
    public float currentMassPlased;
    public Slider boatCapasitySlider;
    public Text boatCapasityText;

    public CapasityTable capasityTable;


    // Use this for initialization
    void Start () {
        currentMassPlased = 0f;
        var capasityClass = GameInfo.charParam;

        // charParam must be a valid index into capasities, or this throws.
        boatCapasitySlider.maxValue = capasityTable.capasities[capasityClass];
        capasity = capasityTable.capasities[capasityClass];

        UpdateSlider();
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void AddMass(float mass)
    {
        currentMassPlased += mass;
        UpdateSlider();
    }

    public void UpdateSlider()
    {
        boatCapasitySlider.value = currentMassPlased;
        // Example: 3.14 placed against capacity 10 shows "3.1/10".
        boatCapasityText.text = Math.Round(currentMassPlased, 1)+ "/" + capasity;
    }
}
