/*
 * Fills a tomb screen from a TombInfo record and can list that life's history entries.
 * ShowDiedPanel writes each tomb field and closes the history list. It shows the history button
 * only when showHistory is true, wires that button to ShowHistory for the same record, and then
 * calls ShowPanel. OnEnable separately decides whether the next-life option is visible.
 */
using System;
using Localization;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    public class DeathPanel : Panel
    {
        /// <summary>再来一生 is offered only while the player's life is over, not on a past life's tomb.</summary>
        private void OnEnable()
        {
            // Comparing with == true turns a null Me into false, so the option stays hidden when
            // there is no current player.
            transform.Find("NextLife").gameObject.SetActive(Singleton<UserInfo>.Instance.Me?.IsDead == true);
        }

        public void ShowDiedPanel(TombInfo info,bool showHistory = false)
        {
            Transform tomb = transform.Find("Tomb");
            tomb.Find("Image").GetComponent<Image>().sprite =
                Singleton<Database>.Instance.GetDatabase<AvatarDatabase>()?.GetSprite(info.DeadImageId);
            tomb.Find("NameText").GetComponent<Text>().text = info.Name;
            tomb.Find("AgeText").GetComponent<Text>().text = Utility.Text.Format(L.GetString("年龄：{0}岁"), info.DeadAge);
            tomb.Find("DiedYearText").GetComponent<Text>().text = info.DeadTime;
            tomb.Find("Scroll View/Viewport/Content/WorthText").GetComponent<Text>().text = Utility.Text.FormatNumber(L.GetString("资产：¥{0}"), info.Worth);
            tomb.Find("Scroll View/Viewport/Content/ResidenceText").GetComponent<Text>().text =Utility.Text.Format(L.GetString("户籍：{0}"), info.Residence);
            tomb.Find("Scroll View/Viewport/Content/CancerText").GetComponent<Text>().text = Utility.Text.Format(L.GetString("职业：{0}"), info.Cancer);
            tomb.Find("Scroll View/Viewport/Content/EducationText").GetComponent<Text>().text =Utility.Text.Format(L.GetString("教育水平：{0}"), info.Education);
            tomb.Find("Scroll View/Viewport/Content/LoverText").GetComponent<Text>().text =Utility.Text.Format(L.GetString("爱人数：{0}"), info.Lovers);
            tomb.Find("Scroll View/Viewport/Content/ChildrensText").GetComponent<Text>().text =Utility.Text.Format(L.GetString("子女数：{0}"), info.Childrens);
            tomb.Find("Scroll View/Viewport/Content/GrandChildrensText").GetComponent<Text>().text = Utility.Text.Format(L.GetString("孙儿数：{0}"), info.GrandChildrens);
            // The prison line is shown only for a nonzero Prisons value, and its text is written
            // only then. A zero leaves the hidden object's old text untouched.
            tomb.Find("Scroll View/Viewport/Content/PrisonText").gameObject.SetActive(info.Prisons != 0);
            if (info.Prisons != 0)
            {
                tomb.Find("Scroll View/Viewport/Content/PrisonText").GetComponent<Text>().text =
                    Utility.Text.Format(L.GetString("曾获刑期：{0}年"), info.Prisons);
            }
            // Unity clamps Image.fillAmount to 0..1, so HappinessAmount and KarmaAmount act as
            // fractions of a full bar.
            tomb.Find("Scroll View/Viewport/Content/Happiness/Frame/Image").GetComponent<Image>().fillAmount = info.HappinessAmount;
            tomb.Find("Scroll View/Viewport/Content/Karma/Frame/Image").GetComponent<Image>().fillAmount = info.KarmaAmount;
            tomb.Find("Scroll View/Viewport/Content/FamilyText").GetComponent<Text>().text = info.Family;
            tomb.Find("Scroll View/Viewport/Content/EvaluateText").GetComponent<Text>().text = info.Evaliate;
            Transform recordTransform = transform.Find("HistoryRecord");
            // Each fill starts with the history list closed, even if it was open for a previous
            // record.
            recordTransform.gameObject.SetActive(false);
            Button historyButton = tomb.Find("HistoryButton").GetComponent<Button>();
            // Listeners are reset only when the button will be visible. When showHistory is false,
            // the old listener remains, but the hidden button cannot be clicked.
            if (showHistory)
            {
                historyButton.onClick.RemoveAllListeners();
                historyButton.onClick.AddListener(() => { ShowHistory(info); });
            }
            historyButton.gameObject.SetActive(showHistory);
            ShowPanel();
        }

        public void ShowHistory(TombInfo tombInfo)
        {
            Transform recordTransform = transform.Find("HistoryRecord");
            if (recordTransform != null)
            {
                recordTransform.gameObject.SetActive(true);
                ScrollRect scrollRect = recordTransform.transform.Find("Scroll View").GetComponent<ScrollRect>();
                Text itemText = scrollRect.viewport.Find("Text").GetComponent<Text>();
                // Destroy takes effect at the end of the frame, so this loop can walk content
                // while removing its children. The new entries below are added in the same frame.
                foreach (Transform trans in scrollRect.content)
                {
                    Destroy(trans.gameObject);
                }
                foreach (string record in tombInfo.HistoryRecord)
                {
                    // The template Text sits under the viewport rather than content, so the
                    // clearing loop never removes it. Each clone is activated explicitly because
                    // it copies the template's active state.
                    Text text = Instantiate(itemText, scrollRect.content);
                    text.text = record;
                    text.gameObject.SetActive(true);
                }
            }
        }        
    }
}
