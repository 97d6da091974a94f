/*
 * Lists one developer's properties for sale and handles buying one. Refesh rebuilds the rows from
 * the developer's RealEstates, and a row click opens ShowRealEstates. Its loan option hands the
 * purchase to the player's bank account, while its cash option checks and deducts money directly.
 * Both paths end in BuyRealEstateResult, which records ownership, shows a confirmation, logs a
 * history entry and refreshes the owned-property panel.
 */
using Localization;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    public class RealEstateMarketPanel : Panel
    {
        public ScrollRect RealEstateMarketPanelScrollRect;
        public GameObject RealEstatePrefab;
        public RealEstatePanel RealEstatePanel;

        public void Refesh(RealEstateDevelopers developers)
        {
            // Every row is hidden first, so extra rows left over from a developer with more
            // properties stay hidden after switching to one with fewer.
            foreach (Transform trans in RealEstateMarketPanelScrollRect.content)
            {
                trans.gameObject.SetActive(false);
            }
            
            for(int i = 0;i < developers.RealEstates.Count;i++)
            {
                RealEstate realEstate = developers.RealEstates[i];
                Transform trans = RealEstateMarketPanelScrollRect.content.Find(i + string.Empty);
                if (trans == null)
                {
                    trans = Instantiate(RealEstatePrefab, RealEstateMarketPanelScrollRect.content).transform;
                    trans.name = i + string.Empty;
                }
                trans.gameObject.SetActive(true);
                trans.Find("Name").GetComponent<Text>().text = realEstate.Name;
                trans.Find("Type").GetComponent<Text>().text = Utility.Text.Format(L.GetString("{0}室 {1}厅 {2}卫"),
                    realEstate.BrLrBa.x, realEstate.BrLrBa.y, realEstate.BrLrBa.z);
                trans.Find("Image").GetComponent<Image>().sprite = realEstate.RealEstateSprite;
                // Random.Range with ints excludes the upper bound, and the integer division
                // truncates to a multiple of 10000: a roll of 1234567 becomes 123 * 10000 =
                // 1230000. The value is drawn anew on each Refesh and used only for this row's
                // text.
                int money = Random.Range(realEstate.PriceRange.x, realEstate.PriceRange.y) / 10000 * 10000;
                trans.Find("Money").GetComponent<Text>().text = Utility.Text.FormatNumber("¥{0}", money);
                // Without this, a reused row would keep the previous developer's listener and open
                // two dialogs per click.
                trans.GetComponent<Button>().onClick.RemoveAllListeners();
                trans.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ShowRealEstates(realEstate);
                });
            }
        }

        public void ShowRealEstates(RealEstate realEstate)
        {
            GameObject customBg = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialog,
                MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Transform dialog = customBg.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = L.GetString("房地产");
            dialog.Find("Title").GetComponent<Text>().text = realEstate.Name;
            Transform content = dialog.Find("Content");

            Text worthText = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, content);
            worthText.text = Utility.Text.Format(L.GetString("价值：{0}"), Utility.Text.FormatNumber("¥{0}", realEstate.PriceRange.x));
            Text residenceText = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, content);
            residenceText.text = Utility.Text.Format(L.GetString("{0}室 {1}厅 {2}卫"), realEstate.BrLrBa.x, realEstate.BrLrBa.y, realEstate.BrLrBa.z);

            Transform container = dialog.Find("OptionContainer");

            Button loanButton = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, container);
            loanButton.transform.Find("Text").GetComponent<Text>().text = L.GetString("申请贷款");
            Button cashButton = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, container);
            cashButton.transform.Find("Text").GetComponent<Text>().text = L.GetString("现金支付");
            Button closeButton = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, container);
            closeButton.transform.Find("Text").GetComponent<Text>().text = L.GetString("我再想想");

            // Loan receives the property name, PriceRange.x as the price, the player,
            // BuyRealEstateResult as the callback, and the property as user data, which
            // BuyRealEstateResult casts back.
            loanButton.onClick.AddListener(() =>
            {
                Destroy(customBg);
                Singleton<UserInfo>.Instance.Me.BankAccount.Loan(realEstate.Name, realEstate.PriceRange.x, Singleton<UserInfo>.Instance.Me,
                    BuyRealEstateResult, realEstate);
            });
            cashButton.onClick.AddListener(() =>
            {
                Destroy(customBg);
                //钱够才能买房
                if (Singleton<UserInfo>.Instance.Money >= realEstate.PriceRange.x)
                {
                    // The amount is deducted before BuyRealEstateResult adds ownership. With Money
                    // at 500000 and a price of 600000, the else branch runs instead, and nothing
                    // is charged or added.
                    Singleton<UserInfo>.Instance.UpdateMoney(-realEstate.PriceRange.x);
                    BuyRealEstateResult(true,realEstate);
                }
                else
                {
                    MonoSingleton<Dialog>.Instance().ShowNoMoneyDialog();
                }
                
            });
            closeButton.onClick.AddListener(() =>
            {
                Destroy(customBg);
            });

            MonoSingleton<Dialog>.Instance().AddLast(customBg, AnimType.Scale);
        }

        public void BuyRealEstateResult(bool result,object userData)
        {
            // userData arrives untyped. The as cast yields null for anything that is not a
            // RealEstate, and in that case nothing happens, just as with a false result.
            RealEstate realEstate = userData as RealEstate;
            if (result && realEstate != null)
            {
                // Ownership is stored as the property's InstanceID, which RealEstatePanel later
                // resolves through RealEstateDatabase.FindRealEstate.
                Singleton<UserInfo>.Instance.Me.MyEstates.Add(realEstate.InstanceID);
                
                GameObject customBg = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy,
                    MonoSingleton<GameCanvas>.Instance().DialogContainer);
                Transform dialog = customBg.transform.Find("Dialog");
                dialog.Find("Header").GetComponent<Text>().text = L.GetString("财产");
                dialog.Find("Title").GetComponent<Text>().text = L.GetString("新的房产！");
                Transform content = dialog.Find("Content");

                Text text = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, content);
                text.text = Utility.Text.Format(L.GetString("喜获新房{0}"), realEstate.Name);
                MonoSingleton<HistoryRecord>.Instance().Append(Utility.Text.Format(L.GetString("我买了一套{0}"), realEstate.Name));
                MonoSingleton<Dialog>.Instance().AddLast(customBg, AnimType.Scale);
                
                // Refreshes the owned list directly. If that panel has not started yet, its guard
                // makes this call do nothing, and its own Start draws the list later.
                RealEstatePanel.RefeshMyRealEstate();
            }
        }
    }
}
