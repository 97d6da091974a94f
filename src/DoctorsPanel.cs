/*
 * Runs the doctor visit as a chain of dialogs, each step destroying the dialog that called it.
 * SwitchDoctorType chooses a medical doctor or a healer, DoctorAction fills in texts and a price,
 * and ShowTreatmentPanel builds the first dialog. A medical consult goes through Doctor, which
 * charges the fee and lists the player's sicknesses with random prices. Doctor then passes the
 * chosen sickness to CureInfo for a percentage cure roll. The healer path goes to GetWitchDoctor,
 * which charges and then usually kills the player. Money is checked and charged only for players
 * over 17 on the medical path, but at every age on the healer path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    public class DoctorsPanel : Panel
    {
        public GameObject ActivitiesPanelGameObject;
        public GameObject AlternativePanelGameObject;
        public GameObject DoctorPanelGameObject;
        
        // Update is called once per frame
        void Update()
        {
            
        }

        

        /// <summary>
        /// Returns a random male name for 1 and a random female name for 2, drawing both on each
        /// call even though one is dropped. Any other value returns an empty string. With no name
        /// database the result for 1 or 2 is null, since the ?. calls yield null.
        /// </summary>
        public string GetAllName(int i)
        {
            string name = String.Empty; 
            var nameDB = Singleton<Database>.Instance.GetDatabase<NameDatabase>();
            
            string maleName =  nameDB?.GetRandomMaleName();
            string femaleName = nameDB?.GetRandomFemaleName();
            
            switch (i)
            {
                case 1:
                    name = maleName;
                    break;
                case 2:
                    name = femaleName;
                    break;
            }

            return name;
        }

        public string GetMaleName()
        {
            return GetAllName(1);
        }

        public string GetFemaleName()
        {
            return GetAllName(2);
        }

        /// <summary>
        /// 1 opens the medical doctor path and 2 the healer path; any other value does nothing.
        /// </summary>
        public void SwitchDoctorType(int t)
        {
            switch (t)
            {
                case 1:
                    DoctorAction(Doctors.MedicalDoctor);
                    break;
                case 2:
                    DoctorAction(Doctors.WitchDoctor);
                    break;
            }
        }

        private void DoctorAction(Doctors doc)
        {
            
            // The potion names are built on each call, but only the healer path uses them.
            string[] potions = new string[4] {Localization.L.GetString("神仙土"),Localization.L.GetString("铃兰散"),Localization.L.GetString("九转丹"),Localization.L.GetString("海龙液")};

            switch (doc)
            {
                case Doctors.MedicalDoctor:
                    string title = Localization.L.GetString("医生");
                    string info = Localization.L.GetString("请问您要咨询哪一位医生？");
                    string costLabel = Localization.L.GetString("咨询费：¥");
                    // Consult fee, shown and charged only for players over 17 (see
                    // ShowTreatmentPanel and Doctor).
                    int price = 50;
                    // Each option is a freshly drawn male or female name with the localized title
                    // appended, so the doctors change from visit to visit.
                    string option1 = GetMaleName()+Localization.L.GetString("医生");
                    string option2 = GetFemaleName()+Localization.L.GetString("医生");
                    ShowTreatmentPanel(title,info,costLabel,price,option1,option2,doc,string.Empty);
                    break;
                case Doctors.WitchDoctor:

                    // Integer Range excludes the upper bound, so num is 0..3 and always indexes
                    // potions.
                    int num = UnityEngine.Random.Range(0, 4);
                    string healerTitle = Localization.L.GetString("方士");
                    string offer = Localization.L.GetString("方士给你提供了") + potions[num];
                    string healerCostLabel = Localization.L.GetString("花费：¥");
                    // The healer price, which GetWitchDoctor checks and charges at every age.
                    int potionPrice = 204;
                    string askOption = Localization.L.GetString("求取仙药");
                    string declineOption = Localization.L.GetString("我再想想");
                    // The chosen potion is passed twice: once inside the offer text, and once on
                    // its own as the name used for the outcome.
                    ShowTreatmentPanel(healerTitle,offer,healerCostLabel,potionPrice,askOption,declineOption,doc,potions[num]);
                    break;
            }
        }

        /// <summary>
        /// Builds the first dialog with two options plus a decline button. option1 and option2 are
        /// only labels; what a click does is chosen by doc below.
        /// </summary>
        private void ShowTreatmentPanel(string title,string info,string costLabel,int price,
            string option1, string option2, Doctors doc,string potion)
        {
            var customBg = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialog,
                MonoSingleton<GameCanvas>.Instance().DialogContainer);
            var dialog = customBg.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("医生");
            dialog.Find("Title").GetComponent<UnityEngine.UI.Text>().text = title;
            var dialogContent = dialog.Find("Content");
            var text = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
            text.text = info;

            // The cost line appears only for players over 17, matching the age check under which
            // Doctor charges the fee.
            if (UserInfo.Instance.Me.Age > 17)
            {
                var cost = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
                cost.text = costLabel+price;
            }


            var op = dialog.Find("OptionContainer");
            
            
            var guide1 = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, op);
            guide1.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = option1;
            guide1.gameObject.SetActive(true);
            
            var guide2 = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, op);
            guide2.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = option2;
            guide2.gameObject.SetActive(true);


            // Both medical options call Doctor with the same fee and differ only in the doctor
            // name that later dialogs show. The sicks list is read on click, not when the dialog
            // opens. For the healer, the second option (labelled as a decline by DoctorAction) is
            // hidden, leaving the button below as the way out.
            switch (doc)
            {
                case Doctors.MedicalDoctor:
                    guide1.onClick.AddListener(() =>
                    {
                        Doctor(UserInfo.Instance.Me.Sicks,option1,price,customBg);
                    });
                    guide2.onClick.AddListener(() =>
                    {
                        Doctor(UserInfo.Instance.Me.Sicks,option2,price,customBg);
                    });
                    break;
                case Doctors.WitchDoctor:
                    guide1.onClick.AddListener(() =>
                    {
                        GetWitchDoctor(info,price,customBg,potion);
                    });
                    guide2.gameObject.SetActive(false);
                    break;
            }
            
            // Added after the two options, so it comes last in the container on both paths.
            var thinkAgainButton = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, op);
            thinkAgainButton.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("我再想想");
            thinkAgainButton.onClick.AddListener(() =>
            {
                DestroyCus(customBg);
            });
            
            MonoSingleton<Dialog>.Instance().AddLast(customBg, AnimType.Scale);
        }

        private void DestroyCus(GameObject cus)
        {
            Destroy(cus);
        }
        
        /// <summary>
        /// Consult step. Refusal needs both too little money and an age over 17, so a younger
        /// player always gets through without paying. After paying, a healthy player gets a plain
        /// result dialog, and otherwise a dialog lists one option per sickness. Either way cus, the
        /// dialog that called this, is destroyed.
        /// </summary>
        private void Doctor(List<string> sicks, string doctorname, int fee, GameObject cus)
        {
            // e.g. Money 30 against the fee of 50 at age 20 shows the refusal, while at age 15 the
            // same money goes to the else branch.
            if (UserInfo.Instance.Money < fee && UserInfo.Instance.Me.Age > 17)
            {
                Debug.Log("cccccccccc");
                var insufficientDialogObj = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy,
                    MonoSingleton<GameCanvas>.Instance().DialogContainer);
                var insufficientDialog = insufficientDialogObj.transform.Find("Dialog");
                insufficientDialog.Find("Header").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("医疗");
                insufficientDialog.Find("Title").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("咨询失败");
                var dialogContent = insufficientDialog.Find("Content");
                var t1 = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
                t1.text = Utility.Text.Format(Localization.L.GetString("你所拥有的钱不足以支付{0}的咨询费"), doctorname);
                var t2 = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
                t2.text = Localization.L.GetString("咨询费：¥")+fee;
                var t3 = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
                t3.text = Localization.L.GetString("可用余额：¥")+UserInfo.Instance.Money;
                Destroy(cus);
                MonoSingleton<Dialog>.Instance().AddLast(insufficientDialogObj, AnimType.Scale);
            }
            else
            {
                if (UserInfo.Instance.Me.Age > 17)
                {
                    // The fee is taken before the diagnosis, so it is charged even when the player
                    // turns out to be healthy.
                    UserInfo.Instance.UpdateMoney(-fee);
                }

                if (sicks.Count<1)
                {
                    var resultDialogObj = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy,
                        MonoSingleton<GameCanvas>.Instance().DialogContainer);
                    var resultDialog = resultDialogObj.transform.Find("Dialog");
                    resultDialog.Find("Header").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("医疗");
                    resultDialog.Find("Title").GetComponent<UnityEngine.UI.Text>().text = doctorname;
                    var content = resultDialog.Find("Content");
                    var t = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, content);
                    t.text = Utility.Text.Format(Localization.L.GetString("{0}诊断你当前健康，并未得病"), doctorname);
                    MonoSingleton<Dialog>.Instance().AddLast(resultDialogObj, AnimType.Scale);
                }
                else
                {
                    var customBg = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialog,
                        MonoSingleton<GameCanvas>.Instance().DialogContainer);
                    var dialog = customBg.transform.Find("Dialog");
                    dialog.Find("Header").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("医院");
                    dialog.Find("Title").GetComponent<UnityEngine.UI.Text>().text = doctorname;
                    var dialogContent = dialog.Find("Content");

                    // The option listeners capture price and prices and run only after the loop
                    // below has filled prices. A sickness with no database entry has no key, so
                    // its option falls back to price. By click time that holds the last price the
                    // loop assigned, or 0 if it assigned none.
                    float price = 0f;
                    var prices = new Dictionary<string, float>();
                    var op = dialog.Find("OptionContainer");
                    
                    // Options go into OptionContainer and texts into Content, so building the
                    // options before the texts does not change either list's order.
                    foreach (var sickName in sicks)
                    {
                        var option = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, op);
                        option.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = sickName;
                        option.onClick.AddListener(() =>
                        {
                            CureInfo(sickName, customBg,doctorname,prices.ContainsKey(sickName) ? prices[sickName] : price);
                        });
                    }

                    // Created before the price lines, so it sits above them in Content.
                    var info = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
                    info.text = Utility.Text.Format(Localization.L.GetString("{0}根据诊断，提出了以下治疗方案"), doctorname);  
                    

                    foreach (string sickName in sicks)
                    {
                        // A sickness missing from the database gets neither a price line nor a
                        // prices entry, though its option button was already added.
                        var mysick = Singleton<Database>.Instance.GetDatabase<SickDatabase>()?.GetSick(sickName);

                        if (mysick==null)
                            continue;
                        
                        // Random.Range with float arguments includes both ends, so the price lies
                        // between RangePrice.x and RangePrice.y. The display truncates it, e.g.
                        // 123.8 shows as 123, and CureInfo charges the same truncated amount.
                        price = UnityEngine.Random.Range(mysick.RangePrice.x, mysick.RangePrice.y);
                        prices[sickName] = price;
                        
                        var priceText = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
                        if (UserInfo.Instance.Me.Age > 17)
                        {
                            // Players 17 or younger see only the name, matching that CureInfo does
                            // not charge them.
                            priceText.text = sickName+":¥"+(int)price;
                        }
                        else
                        {
                            priceText.text = sickName;
                        }
                    }

                    var thinkAgainButton = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, op);
                    thinkAgainButton.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("我再想想");
                    thinkAgainButton.onClick.AddListener(() =>
                    {
                        DestroyCus(customBg);
                    });
                    
                    MonoSingleton<Dialog>.Instance().AddLast(customBg, AnimType.Scale);
                }

                // Runs for both the healthy and the sick result, closing the dialog that called
                // this.
                Destroy(cus);
            }
        }
        
        
        /// <summary>
        /// Cure step: closes the sickness list, then either refuses for lack of money or rolls for
        /// a cure. The event roll at the end runs whatever the outcome, refusal included.
        /// </summary>
        private void CureInfo(string sickName,GameObject cus,string docname,float price)
        {
            Destroy(cus);
            var sick = Singleton<Database>.Instance.GetDatabase<SickDatabase>()?.GetSick(sickName);
            // The check compares against the float price. With Money 123 and a price of 123.8 the
            // player is refused, although the charge below would only be 123.
            if (UserInfo.Instance.Money<price && UserInfo.Instance.Me.Age > 17)
            {
                var capitalDialogObj = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy,
                    MonoSingleton<GameCanvas>.Instance().DialogContainer);
                var capitalDialog = capitalDialogObj.transform.Find("Dialog");
                capitalDialog.Find("Header").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("医疗");
                capitalDialog.Find("Title").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("钱不够");
                var dialogContent = capitalDialog.Find("Content");
                var t = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
                t.text = Utility.Text.Format(Localization.L.GetString("你所拥有的钱不足以支付{0}的治疗费"),docname);
                MonoSingleton<Dialog>.Instance().AddLast(capitalDialogObj, AnimType.Scale);
            }
            else
            {
                HideAllPanel();
                // Integer Range gives 0..99, so a CureProbability of 30 succeeds for 0..29, a 30
                // in 100 chance. A missing sickness makes the null check fail and counts as a
                // failed cure.
                int num = UnityEngine.Random.Range(0 , 100);
                if (sick?.CureProbability != null && num < sick.CureProbability)
                {
                    var resultDialogObj = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy,
                        MonoSingleton<GameCanvas>.Instance().DialogContainer);
                    var resultDialog = resultDialogObj.transform.Find("Dialog");
                    resultDialog.Find("Header").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("医疗"); 
                    resultDialog.Find("Title").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("治疗成功");
                    var dialogContent = resultDialog.Find("Content");
                    var info = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
                    info.text = Utility.Text.Format(Localization.L.GetString("{0}的治疗非常成功，你不再患有{1}"),docname,sickName);
                    
                    MonoSingleton<HistoryRecord>.Instance().Append(Utility.Text.Format(Localization.L.GetString("{0}的治疗非常成功，我不再患有{1}"),docname,sickName));
                    
                    // The sickness is cured before payment, and the truncated price is charged
                    // only for players over 17.
                    UserInfo.Instance.Me.Cure(sickName);
                    if (UserInfo.Instance.Me.Age > 17)
                    {
                        UserInfo.Instance.UpdateMoney(-(int)price);
                    }
                    MonoSingleton<Dialog>.Instance().AddLast(resultDialogObj,AnimType.Scale);
                }
                else
                {
                    var resultDialogObj = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy,
                        MonoSingleton<GameCanvas>.Instance().DialogContainer);
                    var resultDialog = resultDialogObj.transform.Find("Dialog");
                    resultDialog.Find("Header").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("医疗"); 
                    resultDialog.Find("Title").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("治疗失败");
                    var dialogContent = resultDialog.Find("Content");
                    var info = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
                    info.text = Utility.Text.Format(Localization.L.GetString("{0}治疗失败了"),docname);
                    
                    // A failed cure costs nothing; only the history line records it.
                    MonoSingleton<HistoryRecord>.Instance().Append(Utility.Text.Format(Localization.L.GetString("{0}治疗失败了，我依然患有{1}"),docname,sickName));
                    
                    MonoSingleton<Dialog>.Instance().AddLast(resultDialogObj,AnimType.Scale);
                }
            }

            // Real2 falls below 0.4 on about 40% of calls, and each such call rolls a random
            // Medical event.
            if(MersenneTwister.MT19937.Real2() < 0.4)
                MonoSingleton<EventTimeline>.Instance().RandomForEvent("Medical", null);

        }
        
        /// <summary>
        /// offer is the text shown in the dialog and potion the name used for the death cause and
        /// the no-effect notice.
        /// </summary>
        private void GetWitchDoctor(string offer, int price, GameObject cus,string potion)
        {
            // The offer dialog is closed first, so both the refusal and the outcome appear on
            // their own.
            Destroy(cus);
            // Unlike the doctor path there is no age check here: every player must afford and pay
            // the price.
            if (UserInfo.Instance.Money<price)
            {
                var capitalDialogObj = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy,
                    MonoSingleton<GameCanvas>.Instance().DialogContainer);
                var capitalDialog = capitalDialogObj.transform.Find("Dialog");
                capitalDialog.Find("Header").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("医疗"); 
                capitalDialog.Find("Title").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("钱不够");
                var dialogContent = capitalDialog.Find("Content");
                var t = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
                t.text = Localization.L.GetString("你所拥有的钱不足以支付治疗的费用");
                MonoSingleton<Dialog>.Instance().AddLast(capitalDialogObj, AnimType.Scale);
            }
            else
            {
                UserInfo.Instance.UpdateMoney(-price);
                // Real2 lies in [0,1), so num is 0..99 and values 0..79 mean death, an 80 in 100
                // chance. For example, 0.85 gives 85 and the potion has no effect.
                int num = (int)(MersenneTwister.MT19937.Real2() * 100);
                if (num < 80)
                {
                    // Death hides this panel and the activities panel, and no result dialog is
                    // queued on this branch.
                    UserInfo.Instance.Me.Dead(Utility.Text.Format(Localization.L.GetString("服下了{0}"),potion));
                    HidePanel();
                    MonoSingleton<GameCanvas>.Instance().Activities.HidePanel();
                }
                else
                {
                    var resultDialogObj = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy, 
                        MonoSingleton<GameCanvas>.Instance().DialogContainer);
                    var resultDialog = resultDialogObj.transform.Find("Dialog");
                    resultDialog.Find("Header").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("医疗"); 
                    resultDialog.Find("Title").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("方士");
                    var dialogContent = resultDialog.Find("Content");
                    var info = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
                    info.text = Utility.Text.Format(Localization.L.GetString("你吃下了{0},但是并没有什么用"),potion);

                    MonoSingleton<HistoryRecord>.Instance().Append(Utility.Text.Format(Localization.L.GetString("我吃下了{0},但是并没有什么用"),potion));
                    
                    MonoSingleton<Dialog>.Instance().AddLast(resultDialogObj,AnimType.Scale);
                }
                
            }
            
        }

        /// <summary>
        /// Destroys the given dialog, as DestroyCus does, but is public.
        /// </summary>
        public void NotGet(GameObject customBg)
        {
            Destroy(customBg);
        }
    }
}
