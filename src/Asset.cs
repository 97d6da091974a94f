using Localization;

namespace MyLife
{
    public static class Asset
    {
        /// <summary>
        /// Credits the price and writes the sale into the history.
        /// </summary>
        public static void Sell(string name, int price)
        {
            UserInfo.Instance.UpdateMoney(price);
            MonoSingleton<HistoryRecord>.Instance().Append(L.GetString("我卖掉了{0}，得到¥{1}"), name, Utility.Text.FormatNumber(price));
        }
    }
}
