// Stand-in for the RandomNameGenerator library: builds random place names from syllable parts.
using System;

namespace RandomNameGenerator
{
    /// <summary>
    /// Random place names made of a start, an optional middle and an end part. One instance may be
    /// shared between threads.
    /// </summary>
    public class PlaceNameGenerator
    {
        #region Fields

        private static readonly string[] _starts =
        {
            "Ash", "Bram", "Cor", "Dun", "El", "Fen", "Glen", "Hal", "Ivy", "Kel", "Lang", "Mar",
            "Nor", "Oak", "Pen", "Red", "Stan", "Thorn", "Wil", "York"
        };

        private static readonly string[] _middles = { "", "", "en", "ing", "le", "ton", "ar", "wick" };

        private static readonly string[] _ends =
        {
            "ford", "ham", "bury", "field", "wood", "dale", "mouth", "stead", "ville", "port",
            "bridge", "ley", "moor", "shire", "haven", "brook"
        };

        private readonly Random _random = new Random();
        private readonly object _lockObject = new object();

        #endregion

        #region Methods

        /// <summary>
        /// Returns a random place name such as "Ashtonford".
        /// </summary>
        public string GenerateRandomPlaceName()
        {
            lock (_lockObject)
            {
                return _starts[_random.Next(_starts.Length)] + _middles[_random.Next(_middles.Length)] +
                       _ends[_random.Next(_ends.Length)];
            }
        }

        #endregion
    }
}
