/*
 * Shows the player's owned cars as reusable list rows and lets each car be inspected and sold.
 * RefeshMyCar rebuilds the rows from the car ids in UserInfo's MyCars, resolving each one through
 * CarDatabase. A row click opens ShowMyCarDialog, and its sell option calls SellCar, which removes
 * the id, records the sale through Asset.Sell and redraws the list. Nothing is drawn until Start
 * has run once.
 */
using System.Collections.Generic;
using Localization;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    public class CarPanel : Panel
    {
        public ScrollRect CarPanelScrollRect;
        public GameObject MyCarPrefab;

        /// <summary>
        /// Set by Start. Until then RefeshMyCar does nothing, because Unity calls OnEnable before
        /// Start on first activation, so Start performs the first refresh instead.
        /// </summary>
        private bool m_IsStart;
        
        private void Start()
        {
            m_IsStart = true;
            RefeshMyCar();
        }

        private void OnEnable()
        {
            // Redraws on every re-activation, so changes made to MyCars while the panel was hidden
            // are shown.
            RefeshMyCar();
        }

        public void RefeshMyCar()
        {
            if (!m_IsStart)
            {
                return;
            }
            CarDatabase carDatabase = Singleton<Database>.Instance.GetDatabase<CarDatabase>();
            // Hides every existing row except the child named Function. Rows for cars still owned
            // are switched back on in the loop below, so a sold car's row stays hidden.
            foreach (Transform trans in CarPanelScrollRect.content)
            {
                if (trans.name == "Function")
                {
                    continue;
                }
                trans.gameObject.SetActive(false);
            }

            for (int i = 0; i < Singleton<UserInfo>.Instance.Me.MyCars.Count; i++)
            {
                int? id = Singleton<UserInfo>.Instance.Me.MyCars[i];
                Car car = carDatabase.FindCar(id);
                if (car == null)
                {
                    continue;
                }
                // Rows are named by list index and reused: with three ids, rows 0, 1 and 2 are
                // found or created. If the id at index 1 has no car in the database, row 1 stays
                // hidden.
                Transform trans = CarPanelScrollRect.content.Find(i + string.Empty);
                if (trans == null)
                {
                    trans = Instantiate(MyCarPrefab, CarPanelScrollRect.content).transform;
                    trans.name = i + string.Empty;
                }

                trans.Find("Name").GetComponent<Text>().text = car.Name;
                trans.Find("Image").GetComponent<Image>().color = car.Color;
                // Clears the listener from the previous refresh so a reused row opens only one
                // dialog. car is declared inside the loop, so each lambda captures its own car.
                trans.GetComponent<Button>().onClick.RemoveAllListeners();
                trans.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ShowMyCarDialog(car);
                });
                trans.gameObject.SetActive(true);
            }
        }

        public void ShowMyCarDialog(Car car)
        {
            // Both options destroy this dialog instance before doing anything else, and the
            // finished dialog is handed to Dialog.AddLast with a scale animation.
            GameObject customBg = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialog,
                MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Transform dialog = customBg.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = L.GetString("车");
            dialog.Find("Title").GetComponent<Text>().text = car.Name;
            Transform content = dialog.Find("Content");

            Text worthText = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, content);
            worthText.text = Utility.Text.Format(L.GetString("价值：{0}"), Utility.Text.FormatNumber("¥{0}", car.Price));
            Text modelText = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, content);
            modelText.text = Utility.Text.Format(L.GetString("类型：{0}"), car.Model);
            Text expenseText = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, content);
            expenseText.text = Utility.Text.Format(L.GetString("保养费：{0}"), Utility.Text.FormatNumber("¥{0}", car.MonthExpense));

            Transform container = dialog.Find("OptionContainer");
            
            Button sellButton = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, container);
            sellButton.transform.Find("Text").GetComponent<Text>().text = L.GetString("出售");
            sellButton.onClick.AddListener(() =>
            {
                Destroy(customBg);
                SellCar(car);
            });
            
            Button closeButton = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, container);
            closeButton.transform.Find("Text").GetComponent<Text>().text = L.GetString("我再想想");
            closeButton.onClick.AddListener(() =>
            {
                Destroy(customBg);
            });

            MonoSingleton<Dialog>.Instance().AddLast(customBg, AnimType.Scale);
        }

        public void SellCar(Car car)
        {
            // The Contains check makes a second sell of the same id do nothing, so Asset.Sell is
            // not called twice for one car.
            if (Singleton<UserInfo>.Instance.Me.MyCars.Contains(car.InstanceID))
            {
                Singleton<UserInfo>.Instance.Me.MyCars.Remove(car.InstanceID);
                Asset.Sell(car.Name, car.Price);
                RefeshMyCar();
            }
        }
    }
}
