/*
 * Shows the player's owned properties as reusable list rows and lets each one be sold.
 * RefeshMyRealEstate rebuilds the rows from the InstanceIDs in UserInfo's MyEstates, resolved
 * through RealEstateDatabase. It runs from Start, on every re-enable, after a sale, and from the
 * market panel after a purchase. A row click opens ShowRealEstateDialog, whose sell option goes
 * through SellRealEstate.
 */
using System.Collections.Generic;
using Localization;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    public class RealEstatePanel : Panel
    {
        public ScrollRect RealEstatePanelScrollRect;
        public GameObject MyRealEstatePrefab;

        /// <summary>
        /// False until Start runs. Unity calls OnEnable before Start on first activation, so that
        /// first refresh is skipped and Start performs it instead.
        /// </summary>
        private bool m_IsStart;

        private void Start()
        {
            m_IsStart = true;
            RefeshMyRealEstate();
        }

        private void OnEnable()
        {
            RefeshMyRealEstate();
        }
        
        public void RefeshMyRealEstate()
        {
            if (!m_IsStart)
            {
                return;
            }
            RealEstateDatabase realEstateDatabase = Singleton<Database>.Instance.GetDatabase<RealEstateDatabase>();
            // Rows other than the child named Function are hidden, and only ids that still resolve
            // to a property are shown again below.
            foreach (Transform trans in RealEstatePanelScrollRect.content)
            {
                if (trans.name == "Function")
                {
                    continue;
                }
                trans.gameObject.SetActive(false);
            }

            for (int i = 0; i < Singleton<UserInfo>.Instance.Me.MyEstates.Count; i++)
            {
                int? id = Singleton<UserInfo>.Instance.Me.MyEstates[i];
                RealEstate realEstate = realEstateDatabase.FindRealEstate(id);
                if (realEstate == null)
                {
                    continue;
                }
                // Rows are keyed by list index: with four ids in MyEstates, rows 0 to 3 are reused
                // or created. An unresolved id at index 2 leaves row 2 hidden.
                Transform trans = RealEstatePanelScrollRect.content.Find(i + string.Empty);
                if (trans == null)
                {
                    trans = Instantiate(MyRealEstatePrefab, RealEstatePanelScrollRect.content).transform;
                    trans.name = i + string.Empty;
                }

                trans.Find("Name").GetComponent<Text>().text = realEstate.Name;
                trans.Find("Type").GetComponent<Text>().text = Utility.Text.Format(L.GetString("{0}室 {1}厅 {2}卫"), realEstate.BrLrBa.x, realEstate.BrLrBa.y,realEstate.BrLrBa.z);
                trans.Find("Image").GetComponent<Image>().sprite = realEstate.RealEstateSprite;
                // Removes the listener from the previous refresh so a reused row opens a single
                // dialog. realEstate is declared per iteration, so each listener keeps its own
                // property.
                trans.GetComponent<Button>().onClick.RemoveAllListeners();
                trans.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ShowRealEstateDialog(realEstate);
                });
                trans.gameObject.SetActive(true);
            }
        }

        public void ShowRealEstateDialog(RealEstate realEstate)
        {
            GameObject customBg = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialog,
                MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Transform dialog = customBg.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = L.GetString("房地产");
            dialog.Find("Title").GetComponent<Text>().text = realEstate.Name;
            Transform content = dialog.Find("Content");

            Text worthText = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, content);
            // The value shown is PriceRange.x, the same amount SellRealEstate passes to
            // Asset.Sell.
            worthText.text = Utility.Text.Format(L.GetString("价值：{0}"), Utility.Text.FormatNumber("¥{0}", realEstate.PriceRange.x));
            Text residenceText = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, content);
            residenceText.text = Utility.Text.Format(L.GetString("{0}室 {1}厅 {2}卫"),
                realEstate.BrLrBa.x, realEstate.BrLrBa.y, realEstate.BrLrBa.z);

            Transform container = dialog.Find("OptionContainer");

            Button sellButton = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, container);
            sellButton.transform.Find("Text").GetComponent<Text>().text = L.GetString("出售");
            sellButton.onClick.AddListener(() =>
            {
                Destroy(customBg);
                SellRealEstate(realEstate);
            });

            Button closeButton = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, container);
            closeButton.transform.Find("Text").GetComponent<Text>().text = L.GetString("我再想想");
            closeButton.onClick.AddListener(() => { Destroy(customBg); });

            MonoSingleton<Dialog>.Instance().AddLast(customBg, AnimType.Scale);
        }
        
        public void SellRealEstate(RealEstate realEstate)
        {
            // The Contains check makes a repeated sell of the same id do nothing. Otherwise the id
            // is removed, the sale is recorded through Asset.Sell, and the list is redrawn.
            if (Singleton<UserInfo>.Instance.Me.MyEstates.Contains(realEstate.InstanceID))
            {
                Singleton<UserInfo>.Instance.Me.MyEstates.Remove(realEstate.InstanceID);
                Asset.Sell(realEstate.Name, realEstate.PriceRange.x);
                RefeshMyRealEstate();
            }
        }

    }
}
