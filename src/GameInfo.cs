using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections;
using Assets;
using UnityEngine;
using MiniJSON;

/// <summary>
/// Holds data kept across scenes in statics and PlayerPrefs: catches, rod level, worms and bread.
/// </summary>
public class GameInfo : MonoBehaviour {

    public static GameInfo Instance { get; set; }

    public List<DeFishChar> sList;                  //  Список для хранения информации о поймоной рыбе
    
    public XmlSerializer formatter;                 //  Конвейер для сериализации - десериализации xml

    public static int levelID = 1;                  //  Номер  текущего уровня
    
    public static bool shop = false;

    /// <summary>
    /// Index 0 holds worms and index 1 holds bread, matching the PlayerPrefs keys.
    /// </summary>
    public static int[] charConsumables = new int[2];   // Массив, который сохраняет кол-во расходных предметов между сценами

    public static int currentLvlFixed;              //  "Фиксированный уровень"
    
    private static bool lvlUpInEvent = false;
    
    public static int charParam;

    public int[] goldForLvlUps;                     //  Вознаграждения за Достижения!

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        // Инициализация "конвейера" сериализации
        formatter = new XmlSerializer(typeof(List<DeFishChar>));

        //Инициализация "Базы" рыб
        sList = new List<DeFishChar>();

        //Загрузка информации о пойманной рыбе
        LoadCatch();

        // Загрузка всех других значений
        LoadCharPrefs();

        GetLvlFixed();

        // The static flag survives scene reloads, so only the first GameInfo subscribes LvlUp and
        // gold is not paid twice per level-up.
        if (!lvlUpInEvent)
        {
            AchievementsManager.OnLevelUp += LvlUp;
            lvlUpInEvent = true;
        }
    }

    // Update is called once per frame
    void Update () {
	
	}


    /// <summary>
    /// Добавляет информацию об еще одной поймоной рыбе
    /// </summary>
    /// <param name="spriteName">Спрайт иконка рыбы</param>
    /// <param name="mass">Масса рыбы</param>
    /// <param name="value">Ценность рыбы</param>
    public void Add(string spriteName, float mass, float value)
    {
        sList.Add(new DeFishChar(spriteName, mass, value));
    }

    /// <summary>
    /// Сохраняет всю нкопленную информацию
    /// </summary>
    public void SaveCatch()
    {
        var serilize = new ArrayList();

        foreach (var item in sList)
        {
            var hash = new Hashtable();
            hash["spriteName"] = item.spriteName;
            hash["mass"] = item.mass;
            hash["value"] = item.value;
            serilize.Add(hash);
        }

        // Written as a JSON array of objects with keys spriteName, mass and value under one
        // PlayerPrefs key; LoadCatch reads the same keys.
        PlayerPrefs.SetString("FishingCraftData", Json.Serialize(serilize));
    }

    /// <summary>
    /// Загружает всю нкопленную информацию
    /// </summary>
    public void LoadCatch()
    {
        try
        {
            string loadJsonString = PlayerPrefs.GetString("FishingCraftData");
            var serilize = Json.Deserialize(loadJsonString) as List<object>;
            // The list is replaced only after parsing, so a failure inside the loop keeps the
            // entries read so far.
            sList = new List<DeFishChar>();

            foreach (var item in serilize)
            {
                var dict = item as Dictionary<string, object>;

                float mass;

                // MiniJSON yields long for whole numbers and double otherwise; the unboxing cast
                // below needs an exact double.
                if (dict["mass"] is long)
                {
                    mass = Convert.ToSingle(dict["mass"]);
                }
                else
                {
                    mass = (float)(double)dict["mass"];
                }

                var sprite = (string)dict["spriteName"];
                var value = Convert.ToSingle(dict["value"]);

                sList.Add(new DeFishChar(sprite, mass, value));
            }
        }
        catch (Exception ex)
        {
            // Any failure is logged and loading stops; no exception leaves this method.
            Debug.Log("Method: LoadCatch; " + ex.Message);
        }
    }

    /// <summary>
    /// Загружает опциональные переменные
    /// </summary>
    public void LoadCharPrefs()
    {
        // Defaults when nothing is saved: rod 1, no worms, no bread.
        charParam = PlayerPrefs.GetInt("rod", 1);

        charConsumables[0] = PlayerPrefs.GetInt("worms", 0);

        charConsumables[1] = PlayerPrefs.GetInt("bread", 0);
    }

    // <<<МЕТОД СТАВЯЩИЙСЯ НА СОБЫТИЕ>>>
    public void LvlUp(int i)
    {
        // Pays the reward at the current index, then advances. Once at the last index, e.g. 4 of a
        // length-5 array, every later level-up pays goldForLvlUps[4].
        AchievementsManager.AddGold(goldForLvlUps[currentLvlFixed]);

        if(currentLvlFixed != goldForLvlUps.Length - 1)
            currentLvlFixed += 1;
    }

    /// <summary>
    /// Сохраняет опциональные переменные
    /// </summary>
    public void SaveCharPrefs()
    {
        SaveCharParams();

        SaveConsumables();
    }

    public void SaveConsumables()
    {
        PlayerPrefs.SetInt("worms", charConsumables[0]);

        PlayerPrefs.SetInt("bread", charConsumables[1]);
    }

    public void SaveCharParams()
    {
        PlayerPrefs.SetInt("rod", charParam);
    }

    public void GetLvlFixed()
    {
        // Caps the index at the end of the table: level 7 with five rewards gives 4.
        currentLvlFixed = Mathf.Min(AchievementsManager.CurrentLvl, goldForLvlUps.Length - 1);
    }

}
