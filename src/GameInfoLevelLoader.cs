using UnityEngine;

public class GameInfoLevelLoader : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LoadLevel(int i)
    {
        // Must be set before the fishing scene loads, because FishSpawner reads it in Awake.
        GameInfo.levelID = i;
    }
}
