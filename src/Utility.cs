using System.Globalization;
using UnityEngine.UI;

/// <summary>
/// Text, random and math helpers. Top-level so that `using static Utility.Text;` resolves.
/// </summary>
public static class Utility
{
    public static class Text
    {
        public static string Format(string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// Puts the number with thousands separators (1,234,567) at {0} of the format.
        /// </summary>
        public static string FormatNumber(string format, long? number)
        {
            return string.Format(format, FormatNumber(number));
        }

        public static string FormatNumber(long? number)
        {
            return number.HasValue ? number.Value.ToString("N0", CultureInfo.InvariantCulture) : string.Empty;
        }
    }

    public static class Random
    {
        /// <summary>
        /// An int in [0, max).
        /// </summary>
        public static int GetRandom(int max)
        {
            return UnityEngine.Random.Range(0, max);
        }

        /// <summary>
        /// An int in [min, max).
        /// </summary>
        public static int GetRandom(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>
        /// An int in [min, max], both ends included.
        /// </summary>
        public static int GetRandomInRange(int min, int max)
        {
            return UnityEngine.Random.Range(min, max + 1);
        }

        /// <summary>
        /// A fill origin that is valid for the method: 0-1 for Horizontal/Vertical, 0-3 for radial fills.
        /// </summary>
        public static int GetRandomFillOrigin(Image.FillMethod method)
        {
            bool linear = method == Image.FillMethod.Horizontal || method == Image.FillMethod.Vertical;
            return UnityEngine.Random.Range(0, linear ? 2 : 4);
        }

        /// <summary>
        /// Shuffles the first count items in place.
        /// </summary>
        public static void RandomArray<T>(T[] array, int count)
        {
            for (int i = count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T item = array[i];
                array[i] = array[j];
                array[j] = item;
            }
        }
    }

    /// <summary>
    /// A seeded sequence: the same index gives the same value until Random() reseeds it.
    /// </summary>
    public static class RandomSequence
    {
        private static int m_Seed;

        /// <summary>
        /// The value for this index in [0, 1).
        /// </summary>
        public static float GetValue(int index)
        {
            var generator = new System.Random(unchecked(m_Seed * 7919 + index));
            return generator.Next(1 << 24) / (float)(1 << 24);
        }

        /// <summary>
        /// Reseeds the sequence from UnityEngine.Random and returns the new seed as a value in [0, 1).
        /// </summary>
        public static float Random()
        {
            m_Seed = UnityEngine.Random.Range(0, int.MaxValue);
            return (m_Seed >> 7) / (float)(1 << 24);
        }
    }

    public static class Math
    {
        /// <summary>
        /// Clamps value to [min, max].
        /// </summary>
        public static int MinMaxControl(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}
