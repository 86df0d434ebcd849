using UnityEngine;

public class Fish : MonoBehaviour {

    public float mass;              // Вес рыбы
    public float speed;             // Скорость Рыбы

    public bool isLeft;             // Направление Рыбы                        

    private int direction;          // Направление движения

    public float value;             // Ценность рыбы

    public float scaleMultiplier;   // Коэффициент "Визуального веса" рыбы, отражает ее соотношения с другими рыбами
    public float baseScale;         // Коэффициент, который показывает на сколько, больше базовой рыбы текущая рыба (по сути это код дубликат scaleMultiplier, но позволяющий работать с отрицательными визуальными весами рыб.)

    public float expValue;          // Опыт за выловленную рыбу

    public bool shark;             // Маркер того, что эта рыба - акула

    public bool hooked;            // Маркер того, что эта рыба была поймана

    public GameObject hook;        // Ссылка на крючок

    void Awake()
    {
    }

    // Use this for initialization
    void Start () {

        hook = GameObject.FindGameObjectWithTag("Hook");

        // The actual motion is direction times the sign of speed, and the spawner sets both; see
        // FishSpawner.SpawnFish.
        direction = isLeft ? -1 : 1;


        // Start runs after the spawner has set mass, so the scale reflects the spawned mass.
        float scale = Scaler();

        // Keeps the sign of x, which is the facing set by the spawner, and replaces the magnitude.
        // Mass 2, multiplier 0.1 and baseScale 0.5 give 0.7 on every axis.
        gameObject.transform.localScale = new Vector3(Mathf.Sign(gameObject.transform.localScale.x) * scale + Mathf.Sign(gameObject.transform.localScale.x) * baseScale, scale + baseScale, scale + baseScale);

    }

    // Update is called once per frame
    void Update () {

        if (!hooked)
        {
            Move(direction);
        }

        // While hooked, the fish stops swimming and is pinned to the hook each frame.
        if (hooked)
            transform.position = hook.transform.position;

    }

    /// <summary>
    /// Функция перемещения Рыбы
    /// </summary>
    /// <param name="direction"> Задает направление:
    /// 
    /// -1 - влево
    ///  1 - вправо</param>
    protected void Move(int direction)
    {
        float x = transform.position.x + direction * speed * Time.deltaTime;

        transform.position = new Vector3(x, transform.position.y, transform.position.z);

    }

    private float Scaler()
    {
        return mass * scaleMultiplier;
    }
}
