using System;
using Localization;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    /// <summary>
    /// Fills the tombstone summary of a finished life and can optionally show its history record.
    /// </summary>
    public class DeathPanel : Panel
    {
        /// <summary>再来一生 is offered only while the player's life is over, not on a past life's tomb.</summary>
        private void OnEnable()
        {
            base.transform.Find("NextLife").gameObject.SetActive(Singleton<UserInfo>.Instance.Me?.IsDead == true);
        }

        public void ShowDiedPanel(TombInfo info,bool showHistory = false)
        {
            // The local "transform" hides Component.transform, so base.transform is used to reach
            // the panel root.
            Transform transform = base.transform.Find("Tomb");
            transform.Find("Image").GetComponent<Image>().sprite =
                Singleton<Database>.Instance.GetDatabase<AvatarDatabase>()?.GetSprite(info.DeadImageId);
            transform.Find("NameText").GetComponent<Text>().text = info.Name;
            transform.Find("AgeText").GetComponent<Text>().text = Utility.Text.Format(L.GetString("年龄：{0}岁"), info.DeadAge);
            transform.Find("DiedYearText").GetComponent<Text>().text = info.DeadTime;
            transform.Find("Scroll View/Viewport/Content/WorthText").GetComponent<Text>().text = Utility.Text.FormatNumber(L.GetString("资产：¥{0}"), info.Worth);
            transform.Find("Scroll View/Viewport/Content/ResidenceText").GetComponent<Text>().text =Utility.Text.Format(L.GetString("户籍：{0}"), info.Residence);
            transform.Find("Scroll View/Viewport/Content/CancerText").GetComponent<Text>().text = Utility.Text.Format(L.GetString("职业：{0}"), info.Cancer);
            transform.Find("Scroll View/Viewport/Content/EducationText").GetComponent<Text>().text =Utility.Text.Format(L.GetString("教育水平：{0}"), info.Education);
            transform.Find("Scroll View/Viewport/Content/LoverText").GetComponent<Text>().text =Utility.Text.Format(L.GetString("爱人数：{0}"), info.Lovers);
            transform.Find("Scroll View/Viewport/Content/ChildrensText").GetComponent<Text>().text =Utility.Text.Format(L.GetString("子女数：{0}"), info.Childrens);
            transform.Find("Scroll View/Viewport/Content/GrandChildrensText").GetComponent<Text>().text = Utility.Text.Format(L.GetString("孙儿数：{0}"), info.GrandChildrens);
            transform.Find("Scroll View/Viewport/Content/PrisonText").gameObject.SetActive(info.Prisons != 0);
            if (info.Prisons != 0)
            {
                transform.Find("Scroll View/Viewport/Content/PrisonText").GetComponent<Text>().text =
                    Utility.Text.Format(L.GetString("曾获刑期：{0}年"), info.Prisons);
            }
            transform.Find("Scroll View/Viewport/Content/Happiness/Frame/Image").GetComponent<Image>().fillAmount = info.HappinessAmount;
            transform.Find("Scroll View/Viewport/Content/Karma/Frame/Image").GetComponent<Image>().fillAmount = info.KarmaAmount;
            transform.Find("Scroll View/Viewport/Content/FamilyText").GetComponent<Text>().text = info.Family;
            transform.Find("Scroll View/Viewport/Content/EvaluateText").GetComponent<Text>().text = info.Evaliate;
            Transform recordTransform = base.transform.Find("HistoryRecord");
            // The history view starts hidden every time, and only ShowHistory reveals it.
            recordTransform.gameObject.SetActive(false);
            Button historyButton = transform.Find("HistoryButton").GetComponent<Button>();
            if (showHistory)
            {
                // Old listeners are cleared so that calling this again does not stack history
                // handlers.
                historyButton.onClick.RemoveAllListeners();
                historyButton.onClick.AddListener(() => { ShowHistory(info); });
            }
            historyButton.gameObject.SetActive(showHistory);
            ShowPanel();
        }

        /// <summary>
        /// Rebuilds the history list from the TombInfo records each time it is shown.
        /// </summary>
        public void ShowHistory(TombInfo tombInfo)
        {
            Transform recordTransform = base.transform.Find("HistoryRecord");
            if (recordTransform != null)
            {
                recordTransform.gameObject.SetActive(true);
                ScrollRect scrollRect = recordTransform.transform.Find("Scroll View").GetComponent<ScrollRect>();
                // The viewport's "Text" child is used as the item template, so destroying the
                // content children leaves it in place.
                Text itemText = scrollRect.viewport.Find("Text").GetComponent<Text>();
                foreach (Transform trans in scrollRect.content)
                {
                    // Destroy is deferred to the end of the frame, but the new items are added
                    // after this loop, so the iteration is not disturbed.
                    Destroy(trans.gameObject);
                }
                foreach (string record in tombInfo.HistoryRecord)
                {
                    Text text = Instantiate(itemText, scrollRect.content);
                    text.text = record;
                    text.gameObject.SetActive(true);
                }
            }
        }        
    }
}
