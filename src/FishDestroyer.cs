using UnityEngine;

public class FishDestroyer : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}

    // Update is called once per frame
    void Update () {
	}

    public void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.CompareTag("Fish"))
        {
            FishSpawner.Instance.currentFishes -= 1;
        }
        // Every object that enters is destroyed, but only Fish-tagged ones lower the spawner's
        // count.
        Destroy(other.gameObject);
    }
}
