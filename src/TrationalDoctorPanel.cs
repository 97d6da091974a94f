/*
 * Offers four paid therapies through a confirm dialog and applies their cost and effects.
 * SwitchAlternativeType maps a 1-based UI selector to an AlternativeDoctor value.
 * AlternativeAction then picks the price and a 0-based therapy index, ShowAlternativeDoctor builds
 * the confirm dialog, and Doit charges the money and shows the result. The therapy index is the
 * shared key: ActionName turns it into the displayed name, and Doit uses it to pick the happiness
 * range.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Localization;

namespace MyLife
{
    public class TrationalDoctorPanel : Panel
    {
        /// <summary>
        /// Holds the last name that ActionName resolved. Start sets it to empty.
        /// </summary>
        public string Actionname;
        void Start()
        {
            Actionname = string.Empty;
        }

        /// <summary>
        /// Stores and returns the localized name for indices 0 to 3. Any other index returns
        /// whatever Actionname already held, for example the empty string set in Start.
        /// </summary>
        public string ActionName(int type)
        {
            switch (type)
            {
                case 0:
                    Actionname = L.GetString("针灸");
                    break;
                case 1:
                    Actionname = L.GetString("按摩");
                    break;
                case 2:
                    Actionname = L.GetString("足疗");
                    break;
                case 3:
                    Actionname = L.GetString("水疗");
                    break;

            }
            return Actionname;
        }
        /// <summary>
        /// Takes a 1-based selector (1–4), unlike the 0-based therapy index used elsewhere. Other
        /// values do nothing.
        /// </summary>
        public void SwitchAlternativeType(int t)
        {
            switch (t)
            {
                case 1:
                    AlternativeAction(AlternativeDoctor.Acupuncture);
                    break;
                case 2:
                    AlternativeAction(AlternativeDoctor.Chiropractor);
                    break;
                case 3:
                    AlternativeAction(AlternativeDoctor.HomeopathicDoctor);
                    break;
                case 4:
                    AlternativeAction(AlternativeDoctor.ColonHydrotherapy);
                    break;


            }
        }
        /// <summary>
        /// Each case fixes a price and a therapy index. An AlternativeDoctor value with no case
        /// here shows no dialog at all.
        /// </summary>
        void AlternativeAction(AlternativeDoctor alt)
        {
            var doit = L.GetString("参加理疗");
            var costLabel = L.GetString("费用：¥");

            switch (alt)
            {

                case AlternativeDoctor.Acupuncture:

                    var acupuncture = L.GetString("针灸");
                    var acupuncturePrice = 59;
                    var acupunctureInfo = L.GetString("今天去做一下") + acupuncture;
                    // The second argument is the therapy index that ActionName and the happiness
                    // table in Doit expect. It must stay in step with those switches.
                    ShowAlternativeDoctor(acupuncturePrice, 0, acupunctureInfo, costLabel, doit);

                    break;
                case AlternativeDoctor.Chiropractor:
                    var massage = L.GetString("按摩");
                    var massagePrice = 113;
                    var massageInfo = L.GetString("今天去做一下") + massage;
                    ShowAlternativeDoctor(massagePrice, 1, massageInfo, costLabel, doit);

                    break;
                case AlternativeDoctor.HomeopathicDoctor:
                    var footMassage = L.GetString("足疗");
                    var footMassagePrice = 227;
                    var footMassageInfo = L.GetString("今天去做一下") + footMassage;
                    ShowAlternativeDoctor(footMassagePrice, 2, footMassageInfo, costLabel, doit);


                    break;
                case AlternativeDoctor.ColonHydrotherapy:
                    var spa = L.GetString("水疗");
                    int spaPrice = 81;
                    var spaInfo = L.GetString("今天去做一下") + spa;
                    ShowAlternativeDoctor(spaPrice, 3, spaInfo, costLabel, doit);


                    break;
            }


        }


        /// <summary>
        /// therapy is the 0–3 index; ActionName resolves it to the name shown.
        /// </summary>
        void ShowAlternativeDoctor(int price, int therapy, string info, string costLabel, string doit)
        {

            GameObject customBg = GameObject.Instantiate<GameObject>(GameCanvas.Instance().CustomDialog, GameCanvas.Instance().DialogContainer);




            Transform dialog = customBg.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = L.GetString("理疗");
            dialog.Find("Title").GetComponent<Text>().text = ActionName(therapy);
            Transform content = dialog.Find("Content");

            Text t1 = GameObject.Instantiate(GameCanvas.Instance().Text, content);
            t1.text = info;

            Text t2 = GameObject.Instantiate(GameCanvas.Instance().Text, content);
            // The price is appended as a plain integer, with no number formatting, e.g. 113 shows
            // as 113.
            t2.text = costLabel + price;


            Transform options = dialog.Find("OptionContainer");

            Button b_sure = GameObject.Instantiate(GameCanvas.Instance().Option, options);
            // The confirm button is activated explicitly after instantiation. The cancel button
            // relies on the prefab's own active state.
            b_sure.gameObject.SetActive(true);
            b_sure.transform.Find("Text").GetComponent<Text>().text = doit;

            // The listener captures price and therapy, so Doit charges exactly what this dialog
            // displayed.
            b_sure.onClick.AddListener(() =>
            {

                Doit(customBg, price, therapy);

            });

            Button b_cancel = GameObject.Instantiate(GameCanvas.Instance().Option, options);
            b_cancel.transform.Find("Text").GetComponent<Text>().text = L.GetString("我再想想");
            b_cancel.onClick.AddListener(() =>
            {
                DestroyCus(customBg);
            });

            Dialog.Instance().AddLast(customBg);

        }
        void DestroyCus(GameObject cus)
        {
            Destroy(cus);
        }

        /// <summary>
        /// Closes the confirm dialog first, whatever the outcome. If the player has too little
        /// money, nothing is deducted and a tap-to-close notice names the therapy and its cost.
        /// Otherwise the price is deducted and a result dialog is shown.
        /// </summary>
        void Doit(GameObject cus, int price, int therapy)
        {
            Destroy(cus);
            if (UserInfo.Instance.Money < price)//没钱去
            {

                GameObject dialog = GameObject.Instantiate(GameCanvas.Instance().CustomDialogTapDestroy, GameCanvas.Instance().DialogContainer);

                Transform panel = dialog.transform.Find("Dialog");
                panel.Find("Header").GetComponent<Text>().text = L.GetString("医疗");
                panel.Find("Title").GetComponent<Text>().text = L.GetString("钱不够");
                Transform content = panel.Find("Content");
                Text line1 = GameObject.Instantiate(GameCanvas.Instance().Text, content);

                line1.text = L.GetString("你所拥有的钱不足以支付本次理疗的费用") + ActionName(therapy);

                Text line2 = GameObject.Instantiate(GameCanvas.Instance().Text, content);
                line2.text = L.GetString("费用：¥") + price;

                Dialog.Instance().AddLast(dialog);
            }
            else
            {
                UserInfo.Instance.UpdateMoney(-price);

                GameObject dialog = GameObject.Instantiate(GameCanvas.Instance().CustomDialogTapDestroy, GameCanvas.Instance().DialogContainer);

                Transform panel = dialog.transform.Find("Dialog");
                panel.Find("Header").GetComponent<Text>().text = L.GetString("医疗");
                panel.Find("Title").GetComponent<Text>().text = ActionName(therapy);
                Transform content = panel.Find("Content");
                Text line1 = GameObject.Instantiate(GameCanvas.Instance().Text, content);

                line1.text = Utility.Text.Format(L.GetString("你去做了一下{0}"), ActionName(therapy));

                // Stat gains apply only when IsFirstDoSomething("enteralter") is true, and that
                // key is shared by all four therapies. The charge and the history entry happen
                // either way. Integer Random.Range excludes its upper bound, so case 0 adds 0–5
                // happiness, case 2 adds 1–7, and health gains 2–4.
                if (UserInfo.Instance.YearData.IsFirstDoSomething("enteralter"))
                {
                    switch (therapy)
                    {
                        case 0:
                            UserInfo.Instance.UpdateHappiness(UnityEngine.Random.Range(0, 6));
                            break;
                        case 1:
                            UserInfo.Instance.UpdateHappiness(UnityEngine.Random.Range(2, 5));
                            break;
                        case 2:
                            UserInfo.Instance.UpdateHappiness(UnityEngine.Random.Range(1, 8));
                            break;
                        case 3:
                            UserInfo.Instance.UpdateHappiness(UnityEngine.Random.Range(1, 7));
                            break;
                    }

                    UserInfo.Instance.UpdateHealth(UnityEngine.Random.Range(2, 5));
                }
                HistoryRecord.Instance().Append(Utility.Text.Format(L.GetString("你去做了一下{0}"), ActionName(therapy)));//写入历史记录
                Dialog.Instance().AddLast(dialog);
                // Panels are hidden only after a paid session. The no-money path leaves them open.
                Panel.HideAllPanel();
            }
           
        }


    }
}
