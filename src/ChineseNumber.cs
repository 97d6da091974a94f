namespace MyLife
{
    public static class ChineseNumber
    {
        private static readonly string[] m_Digits = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

        /// <summary>
        /// Chinese numeral for 0 to 99 (e.g. 21 gives 二十一); other numbers stay in digits.
        /// </summary>
        public static string GetValue(int n)
        {
            if (n < 0 || n > 99)
            {
                return n.ToString();
            }
            if (n < 10)
            {
                return m_Digits[n];
            }
            string tens = n < 20 ? "十" : m_Digits[n / 10] + "十";
            return n % 10 == 0 ? tens : tens + m_Digits[n % 10];
        }
    }
}
