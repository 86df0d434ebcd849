using System;
using JetBrains.Annotations;

namespace Assets
{
    /// <summary>
    /// Описывает класс, заключающий в себе информацию о некоторой рыбе
    /// </summary>
    public class DeFishChar
    {
        public float mass;
        public string spriteName;
        public float value;

        /// <summary>
        /// Конструктор для подготовки класса к сериализации
        /// </summary>
        /// <remarks>
        /// It must stay public: XmlSerializer for List&lt;DeFishChar&gt; needs it to create instances.
        /// </remarks>
        public DeFishChar()
        {
        }

        /// <summary>
        /// Создается объект сериализации
        /// </summary>
        /// <param name="_spriteName">Спрайт иконка рыбы</param>
        /// <param name="_mass">Масса рыбы</param>
        /// <param name="_value">Цена рыбы</param>
        public DeFishChar([NotNull] string _spriteName, float _mass, float _value)
        {
            // Only the sprite name is checked; mass and value accept any float, negatives
            // included.
            if (_spriteName == null)
                throw new ArgumentNullException("_spriteName");
            mass = _mass;
            spriteName = _spriteName;
            value = _value;
        }
    }
}
