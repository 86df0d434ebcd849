using UnityEngine;

/// <summary>
/// A plain class, not a MonoBehaviour: it is created with new and configured through init.
/// </summary>
public class GameManagmentHelper
{
    public const int AWARD_LINEAR = 1; //линейная награда за количество выполнения
    public const int AWARD_QUAD = 2; //награда с квадратичным исхождением за количество выполнения

    //vars
    public int AwardType;              //тип награаждения за выполнения прогресса ачивки на определённую величину
    public float[] AwardCfs;           //параметры исхождения для расчёта награды

    private int M;                     //время жизни прогресса уровня в кол-во циклов обновления 
    private float EXP_B;               //params for exp
    private float EXP_A;               //params for exp

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log(getExp(10));
    }


    public void init(float lifeTime, float gcTime, int lifeLevelUpCount, float firstExpAward, int awardType, float[] awardCfs)
    {
        AwardType = awardType;
        AwardCfs = awardCfs;
        // The number of update cycles in one lifetime: 54000 / 200 gives 270.
        M = Mathf.RoundToInt(lifeTime / gcTime);
        EXP_B = lifeLevelUpCount * lifeLevelUpCount / (2f * M - 1);
        EXP_A = firstExpAward;
    }

    /// <summary>
    /// находит уровень по текущему опыту
    /// </summary>
    public int getLevel(int exp)
    {
        // Returns the first level whose threshold exceeds exp, or 0 when none of levels 0 to 129
        // does.
        for (int i = 0; i < 130; i++)
            if (getExp(i) > exp) return i;
        return 0;
    }

    /// <summary>
    /// находит нужный опыт по уровню
    /// </summary>
    public int getExp(int level)
    {
        // EXP_A·EXP_B times the sum of squares from 1 to level: level 2 gives 1+4 = 5 units, level
        // 3 gives 14.
        return Mathf.RoundToInt(EXP_A * EXP_B * level * (level + 1) * (2 * level + 1) / 6);
    }

    /// <summary>
    /// Награда по опыту за level уровень
    /// </summary>
    public int getExpAward(int level)
    {
        return Mathf.RoundToInt(EXP_A * level);
    }

    /// <summary>
    /// Вычисляет награду для покупки, gc - колиество всех совершённых действий
    /// </summary>
    public float getAward(int gc)
    {
        switch (AwardType)
        {
            case AWARD_LINEAR: return AwardCfs[0] * gc;
            // Needs at least two coefficients; the linear type reads only the first.
            case AWARD_QUAD: return AwardCfs[0] + AwardCfs[1] * gc * gc;
            default: return 0;
        }
    }

    /// <summary>
    /// Цена покупки предмета в монетах с учётом скидки
    /// </summary>
    /// <param name="index">номер предмета</param>
    /// <param name="count">возможное кол-во покупки</param>

    public float getItemCost(int index, int count)
    {
        // M / count is integer division, e.g. 270 / 4 gives 67; count 0 throws
        // DivideByZeroException.
        int k = Mathf.RoundToInt((M / count));
        float award = 0;
        for (int i = 0; i < k; i++)
        {
            // Sums the awards for actions k·(index-1)+1 through k·index, so item index 1 covers
            // actions 1 to k.
            award += getAward(k * (index - 1) + (i + 1));
        }

        return award;
    }

    public float getItemCost(int index, int count, float rest, bool random = false)
    {
        int k = Mathf.RoundToInt((M / count));
        float award = 0;
        for (int i = 0; i < k; i++)
        {
            award += getAward(k * (index - 1) + (i + 1));
        }
        // rest is clamped to 0..1. With random, a whole number in [0, round(award·z)) is
        // subtracted; otherwise z itself is subtracted.
        float z = Mathf.Max(0, Mathf.Min(1.0f, rest)); //0.0f - 1.0f
        return award - (random ? Random.Range(0, Mathf.RoundToInt(award * z)) : z);
    }
}
