/*
 * Shows the player's state from UserInfo.Instance (name, money, age, gender, location, occupation
 * and six stat bars) on the HUD and on GameCanvas's profile panel, and builds two choice dialogs.
 * Start looks up every widget by hierarchy path, so each Update method relies on Start having run
 * first. The Update methods only read the shared player state and write to widgets;
 * UpdateAllProperty redraws the profile fields but leaves money and occupation to their own calls.
 * The sexuality and ligation dialogs are built from GameCanvas prefabs and handed to Dialog for
 * display. Their buttons write back into UserInfo, append a line to HistoryRecord and destroy
 * their own dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Localization;

namespace MyLife
{
    /// <summary>
    /// 玩家信息
    /// </summary>
    public class PlayerInfo : MonoSingleton<PlayerInfo>
    {
        /// <summary>
        /// Profile panel taken from GameCanvas in Start; the stat bars and the profile text lines
        /// are all found under its "Dialog" child.
        /// </summary>
        private Transform ProfilePanel;

        private Text m_Name;

        private Text m_Money;

        private Text m_Gender;

        private Text m_Location;

        /// <summary>
        /// Education, AgeI, ProfilePanelOccuption and Sexuality are public but hidden in the
        /// Inspector, because Start fills them by lookup rather than by scene wiring. Education is
        /// looked up here, but no method in this class writes its text.
        /// </summary>
        [HideInInspector]
        public Text Education;

        [HideInInspector]
        public Text AgeI;

        [HideInInspector]
        public Text ProfilePanelOccuption;

        [HideInInspector]
        public Text Sexuality;

        /// <summary>
        /// HUD occupation label and icon, written only by UpdateOccuptionUI.
        /// </summary>
        private Text m_OccuptionText;

        private Image m_OccuptionImage;

        private Text m_ProfilePanelName;

        /// <summary>
        /// Fill images of the six profile stat bars; each matching Update method sets both the fill
        /// amount and the colour band.
        /// </summary>
        private Image m_HappinessImage;

        private Image m_HealthImage;

        private Image m_IqImage;

        private Image m_LooksImage;

        private Image m_EqImage;

        private Image m_MoralImage;

        private Image m_Avatar;

        void Start()
        {
            // On iPhone X class devices the HUD's anchored y is set to -70 and x is kept.
            // anchoredPosition is a struct, so it is copied, edited and assigned back; editing it
            // in place would not compile.
            if (DeviceGeneration.IsiPhoneX)
            {
                var pos = transform.GetComponent<RectTransform>().anchoredPosition;
                pos.y = -70f;
                transform.GetComponent<RectTransform>().anchoredPosition = pos;
            }
            // Every Find path must exist: a missing child makes Find return null and GetComponent
            // throw, and the fields after it stay unassigned.
            m_Name = transform.Find("Name").GetComponent<Text>();
            m_Money = transform.Find("Money").GetComponent<Text>();
            m_Avatar = transform.Find("Avatar").GetComponent<Image>();

            // GameCanvas must already hold its ProfilePanel when this Start runs, or every lookup
            // below fails.
            ProfilePanel = GameCanvas.Instance().ProfilePanel;
            m_HappinessImage = ProfilePanel.Find("Dialog/Happiness/Frame/Image").GetComponent<Image>();
            m_HealthImage = ProfilePanel.Find("Dialog/Health/Frame/Image").GetComponent<Image>();
            m_IqImage = ProfilePanel.Find("Dialog/IQ/Frame/Image").GetComponent<Image>();
            m_LooksImage = ProfilePanel.Find("Dialog/Looks/Frame/Image").GetComponent<Image>();
            m_EqImage = ProfilePanel.Find("Dialog/EQ/Frame/Image").GetComponent<Image>();
            m_MoralImage = ProfilePanel.Find("Dialog/Moral/Frame/Image").GetComponent<Image>();

            m_Gender = ProfilePanel.Find("Dialog/Content/Gender").GetComponent<Text>();
            AgeI = ProfilePanel.Find("Dialog/Content/Age").GetComponent<Text>();
            m_Location = ProfilePanel.Find("Dialog/Content/Location").GetComponent<Text>();
            ProfilePanelOccuption = ProfilePanel.Find("Dialog/Content/Occupation").GetComponent<Text>();
            Education = ProfilePanel.Find("Dialog/Content/Education").GetComponent<Text>();
            Sexuality = ProfilePanel.Find("Dialog/Content/Sexuality").GetComponent<Text>();
            m_ProfilePanelName = ProfilePanel.Find("Dialog/Content/Name").GetComponent<Text>();

            // These two widgets sit on the HUD itself, not on the profile panel.
            m_OccuptionText = transform.Find("Occupation/Text").GetComponent<Text>();
            m_OccuptionImage = transform.Find("Occupation/Image").GetComponent<Image>();
        }

        /// <summary>
        /// Money and occupation are not redrawn here, so call UpdateMoneyUI and UpdateOccuptionUI
        /// as well when the whole display must be refreshed.
        /// </summary>
        public void UpdateAllProperty()
        {
            UpdateAgeUI();
            UpdateNameUI();
            UpdateGenderUI();
            UpdateLocationUI();
            UpdateHappinessUI();
            UpdateHealthUI();
            UpdateLooksUI();
            UpdateIQUI();
            UpdateEQUI();
            UpdateMoralUI();
        }

        /// <summary>
        /// Ages above 5 show the sexuality and occupation lines; at 5 or below both are hidden. The
        /// sexuality line holds the person's own choice from 14 on and is empty before. The
        /// avatar sprite is refreshed here too, so an age change also updates the portrait.
        /// </summary>
        public void UpdateAgeUI()
        {
            // Age is placed into the localized template; age 7 fills "{0}" with 7.
            AgeI.text = Utility.Text.Format(L.GetString("年龄：{0}岁"), UserInfo.Instance.Me.Age);
            // The enum value cast to int picks the label by position, so the array order
            // (heterosexual, homosexual, bisexual) must match the enum's numbering. A value
            // outside 0 to 2 throws IndexOutOfRangeException.
            Sexuality.text = UserInfo.Instance.Me.Age < 14 ? string.Empty
                : L.GetString(new[] { "性取向：异性恋", "性取向：同性恋", "性取向：双性恋" }[(int)UserInfo.Instance.Me.Sexuality]);
            if (UserInfo.Instance.Me.Age>5)
            {
                Sexuality.gameObject.SetActive(true);
                ProfilePanelOccuption.gameObject.SetActive(true);
            }
            else
            {
                Sexuality.gameObject.SetActive(false);
                ProfilePanelOccuption.gameObject.SetActive(false);
            }
            m_Avatar.sprite = UserInfo.Instance.Me.Avatar.Sprite;
        }

        public void UpdateMoneyUI()
        {
            // Zero and positive balances are shown in green (77,152,70) and negative balances in
            // red, so a balance of 0 still shows green.
            m_Money.text = Utility.Text.FormatNumber("¥{0}", UserInfo.Instance.Money);
            if (UserInfo.Instance.Money>=0)
            {
                m_Money.color = new Color32(77, 152, 70, 255);
            }
            else
            {
                m_Money.color = Color.red;
            }
        }

        public void UpdateNameUI()
        {
            // Surname comes first, then the given name with no separator, and the profile line
            // reuses this HUD text. This means the HUD label must be set before the profile line
            // is built.
            m_Name.text = Utility.Text.Format("{0}{1}", UserInfo.Instance.Me.LastName, UserInfo.Instance.Me.FirstName);
            m_ProfilePanelName.text = L.GetString("姓名：") + m_Name.text;
        }

        public void UpdateLocationUI()
        {
            // Location is appended as stored, after the localized label.
            m_Location.text = L.GetString("出生地：") + UserInfo.Instance.Me.Location;
        }

        public void UpdateHappinessUI()
        {
            // Stats are treated as 0 to 100, so the fill is value / 100; 25 gives a fill of 0.25.
            // The colour bands are: above 10 and below 31 is orange; below 11, negatives included,
            // is dark red (180,29,0); 31 and up takes the bar's own colour. So 10 is red, 11 is
            // orange, 30 is orange and 31 is blue.
            m_HappinessImage.fillAmount = UserInfo.Instance.Me.Happiness / 100f;
            if (UserInfo.Instance.Me.Happiness>10&&UserInfo.Instance.Me.Happiness<31)
            {
                m_HappinessImage.color= new Color32(253, 127, 4, 255);
            }
            else if (UserInfo.Instance.Me.Happiness < 11)
            {
                m_HappinessImage.color = new Color32(180, 29, 0, 255);
            }
            else
            {
                m_HappinessImage.color = new Color32(17, 180, 219, 255);
            }
        }

        public void UpdateHealthUI()
        {
            // Same scale and bands as happiness; only the colour for 31 and up differs.
            m_HealthImage.fillAmount = UserInfo.Instance.Me.Health / 100f;
            if (UserInfo.Instance.Me.Health > 10 && UserInfo.Instance.Me.Health < 31)
            {
                m_HealthImage.color = new Color32(253, 127, 4, 255);
            }
            else if (UserInfo.Instance.Me.Health < 11)
            {
                m_HealthImage.color = new Color32(180, 29, 0, 255);
            }
            else
            {
                m_HealthImage.color = new Color32(7, 140, 228, 255);
            }
        }

        public void UpdateIQUI()
        {
            // Same fill and band rules as the other stat bars, with (255,183,0) for values of 31
            // and up.
            m_IqImage.fillAmount = UserInfo.Instance.Me.Iq / 100f;
            if (UserInfo.Instance.Me.Iq > 10 && UserInfo.Instance.Me.Iq < 31)
            {
                m_IqImage.color = new Color32(253, 127, 4, 255);
            }
            else if (UserInfo.Instance.Me.Iq < 11)
            {
                m_IqImage.color = new Color32(180, 29, 0, 255);
            }
            else
            {
                m_IqImage.color = new Color32(255, 183, 0, 255);
            }
        }

        public void UpdateLooksUI()
        {
            // Same fill and band rules, with green (3,189,91) for values of 31 and up.
            m_LooksImage.fillAmount = UserInfo.Instance.Me.Looks / 100f;
            if (UserInfo.Instance.Me.Looks > 10 && UserInfo.Instance.Me.Looks < 31)
            {
                m_LooksImage.color = new Color32(253, 127, 4, 255);
            }
            else if (UserInfo.Instance.Me.Looks < 11)
            {
                m_LooksImage.color = new Color32(180, 29, 0, 255);
            }
            else
            {
                m_LooksImage.color = new Color32(3, 189, 91, 255);
            }
        }

        public void UpdateEQUI()
        {
            // Same fill and band rules, with (255,132,0) for values of 31 and up.
            m_EqImage.fillAmount = UserInfo.Instance.Me.Eq / 100f;
            if (UserInfo.Instance.Me.Eq > 10 && UserInfo.Instance.Me.Eq < 31)
            {
                m_EqImage.color = new Color32(253, 127, 4, 255);
            }
            else if (UserInfo.Instance.Me.Eq < 11)
            {
                m_EqImage.color = new Color32(180, 29, 0, 255);
            }
            else
            {
                m_EqImage.color = new Color32(255, 132, 0, 255);
            }
        }

        public void UpdateMoralUI()
        {
            // Same fill and low bands as the other bars; values of 31 and up get (253,127,4).
            m_MoralImage.fillAmount = UserInfo.Instance.Me.Moral / 100f;
            if (UserInfo.Instance.Me.Moral > 10 && UserInfo.Instance.Me.Moral < 31)
            {
                m_MoralImage.color = new Color32(253, 127, 4, 255);
            }
            else if (UserInfo.Instance.Me.Moral < 11)
            {
                m_MoralImage.color = new Color32(180, 29, 0, 255);
            }
            else
            {
                m_MoralImage.color = new Color32(253, 127, 4, 255);
            }
        }

        public void UpdateGenderUI()
        {
            // Any gender value other than Female shows the male label.
            m_Gender.text = UserInfo.Instance.Me.Gender == Gender.Female ? L.GetString("性别：女") : L.GetString("性别：男");
        }

        public void ShowSexualityDialog()
        {
            // The dialog is instantiated under DialogContainer and stays alive until one of its
            // three options destroys it; there is no cancel button.
            GameObject customBg = Instantiate(GameCanvas.Instance().CustomDialog, GameCanvas.Instance().DialogContainer);
            Transform dialog = customBg.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = L.GetString("通知");
            dialog.Find("Title").GetComponent<Text>().text = L.GetString("性取向");
            Transform Content = dialog.Find("Content");
            Text text = Instantiate(GameCanvas.Instance().Text, Content);
            text.text = L.GetString("顺从自己的内心做出选择");
            Transform OptionContainer = dialog.Find("OptionContainer");
            Button option1 = Instantiate(GameCanvas.Instance().Option, OptionContainer);
            option1.transform.Find("Text").GetComponent<Text>().text = L.GetString("我是异性恋");
            // Each option stores its enum value, logs the choice, and sets the profile label
            // directly instead of calling UpdateAgeUI. The label strings match the array in
            // UpdateAgeUI, so both paths show the same text, but the label's visibility is not
            // changed here.
            option1.onClick.AddListener(delegate ()
            {
                UserInfo.Instance.Me.Sexuality = MyLife.Sexuality.Heterosexual;
                HistoryRecord.Instance().Append(L.GetString("遵从自己内心的选择，我是异性恋"));
                this.Sexuality.text = L.GetString("性取向：异性恋");
                Destroy(customBg);
            });
            Button option2 = Instantiate(GameCanvas.Instance().Option, OptionContainer);
            option2.transform.Find("Text").GetComponent<Text>().text = L.GetString("我是同性恋");
            option2.onClick.AddListener(delegate ()
            {
                UserInfo.Instance.Me.Sexuality = MyLife.Sexuality.Homosexual;
                HistoryRecord.Instance().Append(L.GetString("遵从自己内心的选择，我是同性恋"));
                this.Sexuality.text = L.GetString("性取向：同性恋");
                Destroy(customBg);
            });
            Button option3 = Instantiate(GameCanvas.Instance().Option, OptionContainer);
            option3.transform.Find("Text").GetComponent<Text>().text = L.GetString("我是双性恋");
            option3.onClick.AddListener(delegate ()
            {
                UserInfo.Instance.Me.Sexuality = MyLife.Sexuality.Bisexual;
                HistoryRecord.Instance().Append(L.GetString("遵从自己内心的选择，我是双性恋"));
                this.Sexuality.text = L.GetString("性取向：双性恋");
                Destroy(customBg);
            });
            // Dialog queues the finished dialog and shows it with a scale animation.
            Dialog.Instance().AddLast(customBg, AnimType.Scale);
        }

        /// <summary>
        /// 更新职业UI
        /// </summary>
        public void UpdateOccuptionUI()
        {
            // Occupation is written twice: with a localized prefix on the profile panel and as
            // bare text on the HUD.
            ProfilePanelOccuption.text = Utility.Text.Format(L.GetString("职业：{0}"), UserInfo.Instance.Me.Occupation);
            m_OccuptionText.text = Utility.Text.Format("{0}", UserInfo.Instance.Me.Occupation);
            // The icon follows LifeStatus, not the occupation text. An unlisted status leaves the
            // previous sprite in place, and Resources.Load returns null for a missing asset, which
            // clears the icon.
            switch (UserInfo.Instance.Me.LifeStatus)
            {
                case LifeStatus.Infant:
                    m_OccuptionImage.sprite = Resources.Load<Sprite>("UI/Menu/Infant_0");
                    break;
                case LifeStatus.Student:
                    m_OccuptionImage.sprite = Resources.Load<Sprite>("UI/Menu/Bag");
                    break;
                case LifeStatus.Unemployed:
                    m_OccuptionImage.sprite = Resources.Load<Sprite>("UI/Menu/Unemployed");
                    break;
                case LifeStatus.Employed:
                    m_OccuptionImage.sprite = Resources.Load<Sprite>("UI/Menu/工作");
                    break;
                case LifeStatus.MilitaryService:
                    m_OccuptionImage.sprite = Resources.Load<Sprite>("UI/Menu/MilitaryService");
                    break;
                case LifeStatus.Retirement:
                    m_OccuptionImage.sprite = Resources.Load<Sprite>("UI/Menu/Retirement");
                    break;
                case LifeStatus.Prison:
                    m_OccuptionImage.sprite = Resources.Load<Sprite>("UI/Menu/监狱");
                    break;
                case LifeStatus.Death:
                    m_OccuptionImage.sprite = Resources.Load<Sprite>("UI/Menu/mubei");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// UI弹窗提示结扎
        /// </summary>
        public void ShowLigationPanel()
        {
            // The flag decides which dialog opens: one for the ligation surgery if it has not been
            // done, or one for reversing it if it has.
            if (!UserInfo.Instance.isActionLigation)
            {
                GameObject customBg = Instantiate(GameCanvas.Instance().CustomDialog, GameCanvas.Instance().DialogContainer);
                Transform dialog = customBg.transform.Find("Dialog");

                dialog.Find("Header").GetComponent<Text>().text = L.GetString("医疗");
                dialog.Find("Title").GetComponent<Text>().text = L.GetString("手术");
                Transform Content = dialog.Find("Content");
                Text text = Instantiate(GameCanvas.Instance().Text, Content);
                text.text = L.GetString("确定进行结扎手术吗？");
                Text priceText = Instantiate(GameCanvas.Instance().Text, Content);
                // Random.Range with int bounds excludes the upper bound, so men pay 500 to 999 and
                // women 1000 to 1499. The price is rolled once when the dialog opens and captured
                // by the button closure, so the amount charged equals the amount shown.
                int price = 0;
                if (UserInfo.Instance.Me.Gender == Gender.Male)
                {
                    price = UnityEngine.Random.Range(500, 1000);
                }
                else
                {
                    price = UnityEngine.Random.Range(1000, 1500);
                }
                priceText.text = L.GetString("花费：¥") + price;
                Transform OptionContainer = dialog.Find("OptionContainer");

                Button option1 = Instantiate(GameCanvas.Instance().Option, OptionContainer);
                option1.transform.Find("Text").GetComponent<Text>().text = L.GetString("进行手术");
                option1.onClick.AddListener(delegate ()
                {
                    // Money equal to the price is enough: 800 against a price of 800 leaves 0. The
                    // dialog is destroyed in both branches, so after the no-money message the
                    // player must open it again, which rolls a new price.
                    if (UserInfo.Instance.Money<price)
                    {
                        Dialog.Instance().ShowNoMoneyDialog();
                    }
                    else
                    {
                        //消耗金钱
                        UserInfo.Instance.UpdateMoney(-price);
                        // The current pregnancy probability must be saved before it is zeroed,
                        // because the reversal branch restores exactly this saved value.
                        UserInfo.Instance.PregnancyProbabilityBeforeLigation = UserInfo.Instance.Me.PregnancyProbability;
                        UserInfo.Instance.Me.PregnancyProbability = 0;
                        HistoryRecord.Instance().Append(L.GetString("结扎手术进行的很成功"));
                        // Once set, the next call to ShowLigationPanel offers the reversal dialog
                        // instead.
                        UserInfo.Instance.isActionLigation = true;
                    }
                    Destroy(customBg);
                });

                Button option2 = Instantiate(GameCanvas.Instance().Option, OptionContainer);
                option2.transform.Find("Text").GetComponent<Text>().text = L.GetString("我再想想");
                option2.onClick.AddListener(delegate ()
                {
                    Destroy(customBg);
                });
                Dialog.Instance().AddLast(customBg, AnimType.Scale);
            }
            else
            {
                GameObject customBg = Instantiate(GameCanvas.Instance().CustomDialog, GameCanvas.Instance().DialogContainer);
                Transform dialog = customBg.transform.Find("Dialog");

                dialog.Find("Header").GetComponent<Text>().text = L.GetString("医疗");
                dialog.Find("Title").GetComponent<Text>().text = L.GetString("手术");
                Transform Content = dialog.Find("Content");
                Text text = Instantiate(GameCanvas.Instance().Text, Content);
                text.text = L.GetString("确定进行解除结扎手术吗？");
                Text priceText = Instantiate(GameCanvas.Instance().Text, Content);
                // Reversal is dearer: men pay 1000 to 2999 and women 3000 to 4999, with the upper
                // bound excluded.
                int price = 0;
                if (UserInfo.Instance.Me.Gender == Gender.Male)
                {
                    price = UnityEngine.Random.Range(1000, 3000);
                }
                else
                {
                    price = UnityEngine.Random.Range(3000, 5000);
                }
                priceText.text = L.GetString("花费：¥") + price;
                Transform OptionContainer = dialog.Find("OptionContainer");

                Button option1 = Instantiate(GameCanvas.Instance().Option, OptionContainer);
                option1.transform.Find("Text").GetComponent<Text>().text = L.GetString("进行手术");
                option1.onClick.AddListener(delegate ()
                {
                    if (UserInfo.Instance.Money < price)
                    {
                        Dialog.Instance().ShowNoMoneyDialog();
                    }
                    else
                    {
                        //解除结扎运动
                        UserInfo.Instance.isActionLigation = false;
                        //消耗金钱
                        UserInfo.Instance.UpdateMoney(-price);
                        // Restores the probability saved at ligation time rather than a default
                        // value.
                        UserInfo.Instance.Me.PregnancyProbability = UserInfo.Instance.PregnancyProbabilityBeforeLigation;
                        HistoryRecord.Instance().Append(L.GetString("解除结扎手术进行的很成功"));
                    }
                    Destroy(customBg);
                });

                // Cancelling only closes the dialog; money, flag and probability stay unchanged.
                Button option2 = Instantiate(GameCanvas.Instance().Option, OptionContainer);
                option2.transform.Find("Text").GetComponent<Text>().text = L.GetString("我再想想");
                option2.onClick.AddListener(delegate ()
                {
                    Destroy(customBg);
                });
                Dialog.Instance().AddLast(customBg, AnimType.Scale);
            }
        }
    }
}
