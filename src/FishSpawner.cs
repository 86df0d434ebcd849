using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// Spawns fish at either horizontal border, up to maxFishes. Speed, mass and pause are scaled by
/// GameInfo.levelID.
/// </summary>
public class FishSpawner : MonoBehaviour {
    
    public static FishSpawner Instance;

    public GameObject[] fishes;
    public float[] probabilities;


    public Vector2 BorderX;         // Координаты по Х, в которых может спавнится рыба

    public Vector2 BorderY;         // по Y ...

    public int currentFishes;       // Текущее количество рыб в водоеме

    public int maxFishes;           // Сколько рыб можно ловить или сколько маскимум в водоеме
    
    public float minSpeed;          // Минимальная скорость рыб
    public float maxSpeed;          // Максимальная скорость рыб

    public float spawnPause;        // Пауза между появлениями рыб

    public float minFishMass;       // Минимальный вес рыбы
    public float maxFishMass;       // Маскимальный вес рыбы

    int spawnSide;                  // Просто переменная, вспомогательная!
    int directionSign;


    public float forwardMassEpsilon;
    public float backMassEpsilon;
    public float massScale;
    public float massBase;


    public float forwardSpeedEpsilon;
    public float backSpeedEpsilon;
    public float speedScale;
    public float speedBase;



    void Awake()
    {
        Instance = this;
        InitiateSpawnerVariables();
    }

    // Use this for initialization
    void Start () {

        Debug.Log(SummOfProbabilities());

        if(fishes.Length != probabilities.Length)
        {
            Debug.LogError("Arrays of Fishes and Probabilities have different size");
        }

        // This is an exact float comparison, so a sum equal to 1 only up to rounding still logs
        // the warning.
        if(SummOfProbabilities() != 1)
        {
            Debug.LogWarning("Summ of probabilities = "+SummOfProbabilities()+" != 1");
        }

        StartCoroutine(SpawnFishes());

    }

    // Update is called once per frame
    void Update () {

        
	
	}


    public IEnumerator SpawnFishes()
    {
        // Runs for the whole run: whenever fewer than maxFishes swim, for instance after
        // FishDestroyer or CatchFish lowered the count, another fish comes.
        while(true)
        {
            if(currentFishes < maxFishes)
            {
                SpawnFish();
                currentFishes++;
            }
            yield return new WaitForSeconds(spawnPause);
        }
    }

    /// <summary>
    /// Функция появления рыбы
    /// </summary>
    public void SpawnFish()
    {
        GameObject fish = DefineFish();                         // Определение какой обьект

        // DefinePos must run before the spawnSide check below, because it sets spawnSide.
        Vector3 pos = DefinePos();                              // Определение положения нового обьекта

        GameObject tmp = Instantiate(fish, pos, Quaternion.identity) as GameObject;
        // directionSign is taken before the possible flip below, so speed keeps the prefab's sign
        // while isLeft may change. The net effect is that a fish spawned at BorderX.x moves toward
        // +x, and one spawned at BorderX.y moves toward -x.
        directionSign = tmp.GetComponent<Fish>().isLeft ? 1 : -1;
        tmp.transform.localScale = new Vector3(directionSign * tmp.transform.localScale.x, tmp.transform.localScale.y, tmp.transform.localScale.z);

        if(spawnSide == 0)
        {
            tmp.transform.localScale = new Vector3(-tmp.transform.localScale.x, tmp.transform.localScale.y, tmp.transform.localScale.z);
            tmp.GetComponent<Fish>().isLeft = !tmp.GetComponent<Fish>().isLeft;
        }

        tmp.GetComponent<Fish>().speed = directionSign * UnityEngine.Random.Range(minSpeed, maxSpeed);
        // Rounded to one decimal, e.g. 3.47 becomes 3.5.
        tmp.GetComponent<Fish>().mass = (float)Math.Round(UnityEngine.Random.Range(minFishMass, maxFishMass), 1);
    }

    /// <summary>
    /// Функция, возвращающая рыбу
    /// </summary>
    /// <returns>Рыба на спавн</returns>
    private GameObject DefineFish()
    {
        int k = 0;

        // Cumulative pick: with probabilities {0.5, 0.3, 0.2}, a roll of 0.7 passes the first
        // entry (0.2 left) and lands on index 1.
        float randomNumber = UnityEngine.Random.Range(0f, 1f);

        // Loops over fishes.Length but reads probabilities, so probabilities must be at least as
        // long.
        for(int i = 0; i < fishes.Length; i++)
        {
            if (randomNumber > probabilities[i])
            {
                randomNumber -= probabilities[i];                
            }
            else
            {
                // If the roll exceeds the sum of all probabilities, k stays 0 and the first fish
                // is used.
                k = i;
                break;
            }
        }        
        
        return fishes[k];
    }

    /// <summary>
    /// Функция, возвращяющая координаты рыбы
    /// </summary>
    /// <returns>Возвращает координаты рыбы</returns>
    private Vector3 DefinePos()
    {
        // The integer Range excludes its max, so spawnSide is 0 or 1 and x is exactly one of the
        // two borders.
        spawnSide = UnityEngine.Random.Range(0, 2);

        float x = BorderX.x + (BorderX.y - BorderX.x) * spawnSide;
        float y = UnityEngine.Random.Range(BorderY.x, BorderY.y);

        return new Vector3(x, y, 0);
    }

    private float SummOfProbabilities()
    {
        float k = 0;
        foreach (var item in probabilities)
        {
            k += item;
        }
        return k;
    }

    private void InitiateSpawnerVariables()
    {
        // Runs in Awake, after inspector values are applied and before the first spawn. E.g. base
        // 1, scale 0.5, level 2 and both epsilons 0.2 give speeds from 1.8 to 2.2.
        minSpeed = speedBase + speedScale * GameInfo.levelID - backSpeedEpsilon;
        maxSpeed = speedBase + speedScale * GameInfo.levelID + forwardSpeedEpsilon;

        minFishMass = massBase + massScale * GameInfo.levelID - backMassEpsilon;
        maxFishMass = massBase + massScale * GameInfo.levelID + forwardMassEpsilon;

        // Shortens the pause by 0.1 s per level; this runs once per spawner instance.
        spawnPause = spawnPause - GameInfo.levelID*0.1f;
    }
}
