/*
 * Lists every entry of the military database as a button and opens an enlistment dialog for the
 * chosen one. ShowDialog always offers the first rank of that military. Its confirm handler checks
 * the military's conditions, removes any current military or job income and records the first rank
 * and its salary on the shared UserInfo, while cancel only destroys the dialog.
 */
using System.Linq;
using DG.Tweening;
using Localization;
using UnityEngine;
using UnityEngine.UI;
using static Utility.Text;
using static Utility.RandomSequence;

namespace MyLife
{
    public class MilitaryPanel : Panel
    {
        private ScrollRect m_ScrollRect;
        private GameObject m_MilitaryPrefab;

        private void Start()
        {
            m_ScrollRect = transform.Find("Scroll View").GetComponent<ScrollRect>();
            m_MilitaryPrefab = m_ScrollRect.viewport.Find("Item").gameObject;
            // Each Init call instantiates a new row per entry without reusing earlier ones, so the
            // list is built once, here.
            Init();
        }

        /// <summary>
        /// 初始化职业界面
        /// </summary>
        public void Init()
        {
            MilitaryDatabase militaryDatabase = Singleton<Database>.Instance.GetDatabase<MilitaryDatabase>();
            if (militaryDatabase != null)
            {
                foreach (var scriptableObjectMilitary in militaryDatabase.Militarys)
                {
                    var newMilitaryUI = Instantiate(m_MilitaryPrefab, m_ScrollRect.content);
                    newMilitaryUI.transform.Find("Icon").GetComponent<Image>().sprite = scriptableObjectMilitary.Icon;
                    newMilitaryUI.transform.Find("Text").GetComponent<Text>().text = scriptableObjectMilitary.Name;
                    newMilitaryUI.SetActive(true);
                    // The foreach variable is new for each iteration in C#, so each button opens
                    // the dialog for its own military.
                    newMilitaryUI.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        ShowDialog(scriptableObjectMilitary);
                    });
                }
            }
        }

        public void ShowDialog(Military military)
        {
            GameObject customBg = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialog,
                MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Transform Dialog = customBg.transform.Find("Dialog");
            Dialog.Find("Header").GetComponent<Text>().text = L.GetString("军队");
            Dialog.Find("Title").GetComponent<Text>().text = military.Name;
            Transform Content = Dialog.Find("Content");
            // Enlistment starts at the first rank, so a military needs at least one rank. Its
            // salary and name are read once here and reused by the confirm handler.
            var salary = military.MilitaryRanks[0].Salary;
            var militaryRank = military.MilitaryRanks[0].Name;
            Text salaryText = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, Content);
            salaryText.text = L.GetString("<b>入伍薪水:¥</b>") + salary;
            
            Transform OptionContainer = Dialog.Find("OptionContainer");

            var confirmBtn = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, OptionContainer);
            confirmBtn.transform.Find("Text").GetComponent<Text>().text = L.GetString("申请");
            var cancalBtn = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, OptionContainer);
            cancalBtn.transform.Find("Text").GetComponent<Text>().text = L.GetString("算了吧");

            confirmBtn.onClick.AddListener(() =>
            {
                Condition condition = new Condition(Singleton<UserInfo>.Instance.Me);
                // Only the military's ConditionMethods are checked; unlike jobs there is no major
                // or experience test.
                if (condition.CheckConditions(military.ConditionMethods))
                {
                    // A current military income is removed under the key military name plus rank
                    // name, the same key AppendIncome uses below, so enlisting again replaces the
                    // old rank's income.
                    if (Singleton<UserInfo>.Instance.Me.MilitaryRank != null)
                    {
                        Singleton<UserInfo>.Instance.RemoveIncome(
                            Format("{0}{1}", Singleton<Database>.Instance
                                .GetDatabase<MilitaryDatabase>()?.GetMilitary(Singleton<UserInfo>.Instance.Me.Military).Name,
                                Singleton<Database>.Instance.GetDatabase<MilitaryDatabase>()
                                    ?.GetMilitary(Singleton<UserInfo>.Instance.Me.Military)
                                    .GetMilitaryRank(Singleton<UserInfo>.Instance.Me.MilitaryRank).Name));
                        Singleton<UserInfo>.Instance.Me.JobTime = 0;
                    }
                    // A current job is ended as in JobPanel, with its company name plus job name
                    // key, and JobTime restarts at zero.
                    if (Singleton<UserInfo>.Instance.Me.Job != null)
                    {
                        Singleton<UserInfo>.Instance.RemoveIncome(
                            Format("{0}{1}", Singleton<UserInfo>.Instance.Me.Company,
                                Singleton<Database>.Instance.GetDatabase<CompanyDatabase>()
                                    ?.GetJob(Singleton<UserInfo>.Instance.Me.Job).Name));
                        Singleton<UserInfo>.Instance.Me.JobTime = 0;
                    }

                    MonoSingleton<HistoryRecord>.Instance().Append(
                        Format(L.GetString("我成功加入了{0} {1}"), military.Name, military.MilitaryRanks[0].Name));
                    // Military and MilitaryRank hold InstanceIDs, which rebuild the income key
                    // when this service is replaced.
                    Singleton<UserInfo>.Instance.Me.Military = military.InstanceID;
                    Singleton<UserInfo>.Instance.Me.MilitaryRank = military.MilitaryRanks[0].InstanceID;
                    Singleton<UserInfo>.Instance.Me.Money = salary;
                    Singleton<UserInfo>.Instance.LastJobMoney = salary;
                    // For example, a military named A with first rank B is stored under the key
                    // "AB".
                    Singleton<UserInfo>.Instance.AppendIncome(Format("{0}{1}", military.Name, militaryRank), salary);
                    MonoSingleton<Status>.Instance().SwitchLifeStatues(LifeStatus.MilitaryService);
                    // Both this panel and its parent object are deactivated before the dialog is
                    // destroyed and the result is shown.
                    gameObject.SetActive(false);
                    gameObject.transform.parent.gameObject.SetActive(false);
                    Destroy(customBg);
                    MonoSingleton<Dialog>.Instance().ShowResultDialog("军队",Format(L.GetString("你成功加入了{0} {1}"), military.Name, military.MilitaryRanks[0].Name),Display.AddLast);
                }
                else
                {
                    MonoSingleton<HistoryRecord>.Instance().Append(
                        Format(L.GetString("我的{0}申请被拒绝"), military.Name));
                    Destroy(customBg);
                    MonoSingleton<Dialog>.Instance().ShowResultDialog(L.GetString("可惜"),
                        Format("我的{0}申请被拒绝", military.Name), Display.AddLast);
                }
            });

            // Cancel only destroys the dialog and changes no player state.
            cancalBtn.onClick.AddListener(() => { Destroy(customBg); });

            MonoSingleton<Dialog>.Instance().AddLast(customBg, AnimType.Scale);
        }
    }
}
