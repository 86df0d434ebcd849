using System.Xml.Serialization;
using System.Collections.Generic;

using JetBrains.Annotations;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using Assets;

/// <summary>
/// Runs one fishing trip: sets the time budget from bread, checks end conditions, and returns
/// unused bread to stock.
/// </summary>
public class GameManager : MonoBehaviour
{
    /*      !!!<  ВНИМАНИЕ! В этих пределах префаб GameManager сохранен! >!!!      */
    public static GameManager Instance;

    public float gameTime;                      // Эта переменная отвечает за время доступное до окончания уровня

    public UnityEngine.UI.Text wormsText;       //Ссылка на текст червей

    public int maxBreadConsume;                 //Максимально возможное кол-во хлеба, потребляемое за 1 забег

    public int bread;                           //Сколько хлеба потратится за 1 забег

    public Text endText;                        //Ссылка на текст обьявляющий о конце забега

    public float secondsPerBread;               //Множитель для задания потребления хлеба

    public float baseTimePerLevel;              //Стандартное время уровня

    public Boat boat;                           //Ссылка на лодку

    public Text foodText;                       //Ссылка на текст показывающий кол-во хлеба

    public int currentFood;                     // Количество хлеба, которое рыбак сыыпит в воду

    public AudioClip menuFast;
    public AudioClip catchSound;
    public AudioClip eatSound;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        GameInfo.shop = false;

        // Takes the stored stock. InitialConsuming deducts this run's share and the stock is saved
        // at once, so the saved value excludes it until SaveFood adds back the leftovers.
        bread = GameInfo.charConsumables[1];

        InitialConsuming();

        UpdateWormsText();

        GameInfo.Instance.SaveConsumables();
    }

    // Update is called once per frame
    void Update()
    {
        gameTime -= Time.deltaTime;

        // Running out of time ends the run. CallShopPanel saves food and catches before the other
        // prefs are written.
        if (gameTime < 0)
        {
            gameTime = 0;
            endText.text = "Food ended.";
            GameMenu.Instance.OnEnd(true, 0, 0, -1);
            CallShopPanel();

            GameInfo.Instance.SaveCharPrefs();
        }
    }

    /// <summary>
    /// Проверяет все условия победы
    /// </summary>
    public void CheckWinConditions()
    {
        CheckWorms();
        CheckBoatCapasity();
    }

    /// <summary>
    /// Проверяет условия победы, связанные с червями
    /// </summary>
    public void CheckWorms()
    {
        if (GameInfo.charConsumables[0] <= 0)
        {
            endText.text = "Hooks ended.";
            GameMenu.Instance.OnEnd(true, 0, 0, -1);
            CallShopPanel();

            GameInfo.Instance.SaveCharPrefs();
        }
    }

    /// <summary>
    ///  Проверяет условия победы, связанные с грузоподъемностью лодки
    /// </summary>
    public void CheckBoatCapasity()
    {
        // The comparison is strict, so a boat that is exactly full still lets the run continue.
        if (boat.currentMassPlased > boat.capasity)
        {
            AchievementsManager.AddProgress("6", 1);
            endText.text = "Ship filled.";
            GameMenu.Instance.OnEnd(true, 0, 0, -1);
            CallShopPanel();
        }
    }

    /// <summary>
    /// Обновляет текст червей
    /// </summary>
    public void UpdateWormsText()
    {
        wormsText.text = GameInfo.charConsumables[0].ToString();
    }

    /// <summary>
    /// Инициализация подсчета хлеба
    /// </summary>
    public void InitialConsuming()
    {
        // E.g. base 30, 10 s per bread, cap 5: with 8 bread the run gets 80 s, the stock keeps 3
        // and food is 5. With 3 bread it gets 60 s and the stock becomes 0.
        if (bread > maxBreadConsume)
        {
            gameTime = baseTimePerLevel + maxBreadConsume * secondsPerBread;

            GameInfo.charConsumables[1] -= maxBreadConsume;
            currentFood = maxBreadConsume;
        }
        else
        {
            gameTime = baseTimePerLevel + bread * secondsPerBread;

            GameInfo.charConsumables[1] = 0;

            currentFood = bread;
        }


        InitFood();
    }

    /// <summary>
    /// Инициализация подсчета хлеба
    /// </summary>
    public void InitFood()
    {
        foodText.text = currentFood.ToString();
        ConsumeFood();
    }

    /// <summary>
    /// Потребление хлеба
    /// </summary>
    public void ConsumeFood()
    {
        // Each finished bread restarts this chain, so only one Dissapear coroutine runs at a time.
        if (currentFood != 0)
        {
            StartCoroutine(Dissapear());
        }
        else
        {
            Debug.Log("Food ended");
            // Requires an object named "MMusic" with an AudioSource; Find returns null otherwise.
            var gm = GameObject.Find("MMusic");
            gm.GetComponent<AudioSource>().clip = menuFast;
            gm.GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Корутина для вызова зависимого вычитания хлеба от уровня и эмуляции подачи хлеба в воду
    /// </summary>
    /// <returns></returns>
    public IEnumerator Dissapear()
    {
        // Uses one bread per secondsPerBread, polled every 0.2 s, so it can lag by up to 0.2 s.
        // With the numbers above, bread goes at 70, 60, 50, 40 and 30 s left, and the last 30 s
        // pass without food.
        while (gameTime > baseTimePerLevel + secondsPerBread * (currentFood - 1))
            yield return new WaitForSeconds(0.2f);

        currentFood -= 1;
        foodText.text = currentFood.ToString();

        AchievementsManager.AddProgress("11", 1);

        ConsumeFood();
    }

    /// <summary>
    /// Вызывает панель магазина
    /// </summary>
    public void CallShopPanel()
    {
        // Returns unused bread to stock before the catches are saved and the shop flag is raised.
        SaveFood();

        GameInfo.Instance.SaveCatch();

        GameInfo.shop = true;
    }

    /// <summary>
    /// Проигрывает звук ловли удочки
    /// </summary>
    public void PlayOneShotCatchSound()
    {
        GetComponent<AudioSource>().PlayOneShot(catchSound);
    }

    /// <summary>
    /// Проигрывает звук поедания рыбы
    /// </summary>
    public void PlayOneShotEatSound()
    {
        GetComponent<AudioSource>().PlayOneShot(eatSound);
    }

    public void SaveFood()
    {
        // A run can be ended twice in one step; GameInfo.shop is raised once its results are saved, so
        // the bread comes back only once.
        if (GameInfo.shop) return;
        GameInfo.charConsumables[1] += currentFood;
        GameInfo.Instance.SaveConsumables();
    }

}
