/*
 * Builds a scrollable list of job offers from the company database and opens an application dialog
 * when a row is clicked. Init walks every company that has jobs. For each company name it makes
 * one row with a picked job, plus a row for each job whose major the player has, and then reorders
 * all rows by salary. Rows are reused by their numeric names, since Init runs again each time the
 * panel is re-enabled after Start. ShowDialog's confirm handler checks the requirements, removes
 * the old job or military income and records the new job on the shared UserInfo.
 */
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using Localization;
using UnityEngine;
using UnityEngine.UI;
using static Utility.Text;
using static Utility.RandomSequence;

namespace MyLife
{
    public class JobPanel : Panel
    {
        private ScrollRect m_ScrollRect;
        private GameObject m_JobPrefab;
        /// <summary>
        /// Set at the end of Start. Unity calls OnEnable before Start on the first enable, so this
        /// flag keeps OnEnable from running Init before the fields are assigned.
        /// </summary>
        private bool m_IsStart;

        /// <summary>
        /// One entry per row filled during the current Init, holding the salary used to order the
        /// rows; cleared at the start of each Init.
        /// </summary>
        private List<JobInstance> m_JobInstances;

        private void Start()
        {
            m_ScrollRect = transform.Find("Scroll View").GetComponent<ScrollRect>();
            // The template sits under the viewport, not the content, so lookups of numbered rows
            // in the content never return it.
            m_JobPrefab = m_ScrollRect.viewport.Find("Item").gameObject;
            m_JobInstances = new List<JobInstance>();
            Init();
            m_IsStart = true;
        }

        private void OnEnable()
        {
            // Only enables after Start rebuild the list, so the offers and major rows follow the
            // player's current state.
            if (m_IsStart)
                Init();
        }

        /// <summary>
        /// 初始化工作界面
        /// </summary>
        public void Init()
        {
            CompanyDatabase companyDatabase = Singleton<Database>.Instance.GetDatabase<CompanyDatabase>();
            if (companyDatabase != null)
            {
                // The rows are sorted by salary afterwards.
                Company[] companys = companyDatabase.Companys.ToArray();
                m_JobInstances.Clear();

                int itemCount = 0;
                for (int cIndex = 0; cIndex < companys.Length; cIndex++)
                {
                    var company = companys[cIndex];
                    // Companies without jobs get no rows, which also keeps the index below from
                    // reading an empty list.
                    if (company.Jobs.Count == 0) continue;
                    for (int i = 0; i < company.CompanysName.Count; i++)
                    {
                        var companyName = company.CompanysName[i];
                        // Rows are named by their running count ("0", "1", ...), so a later Init
                        // finds and refills the row it made before instead of instantiating
                        // another.
                        Transform item = m_ScrollRect.content.Find(itemCount.ToString());
                        if (item == null)
                        {
                            item = Instantiate(m_JobPrefab, m_ScrollRect.content).transform;
                            item.name = itemCount.ToString();
                        }

                        // The index is Jobs.Count times GetValue, truncated, and stays in range
                        // only while GetValue returns less than 1. For example, 4 jobs and a value
                        // of 0.6 give 2.4, so job 2.
                        var job = company.Jobs[(int)(company.Jobs.Count * GetValue(itemCount))];
                        // Salary.x is the lower bound and y the upper; the span is scaled by
                        // another sequence value and truncated. For example, x = 30000, y = 50000
                        // and a value of 0.25 give (int)(20000 * 0.25) + 30000 = 35000.
                        int salary = (int)((job.Salary.y - job.Salary.x) * GetValue(itemCount + cIndex + i)) + job.Salary.x;

                        item.Find("Icon").GetComponent<Image>().sprite = job.Icon;
                        item.Find("Name").GetComponent<Text>().text = Format("{0}({1})", job.Name, companyName);
                        item.Find("Salary").GetComponent<Text>().text = FormatNumber("年薪：¥{0}", salary);
                        // A reused row still carries the listener from the previous Init, so it is
                        // removed first and the row opens only its current offer.
                        item.GetComponent<Button>().onClick.RemoveAllListeners();
                        // job, companyName and salary are declared inside the loop bodies, so each
                        // lambda captures the values of its own row.
                        item.GetComponent<Button>().onClick.AddListener(() => { ShowDialog(job, companyName, salary); });

                        m_JobInstances.Add(new JobInstance(salary, item));
                        itemCount++;
                        // After the picked row, every job of this company that names a major the
                        // player holds gets an extra row under the same company name. Jobs without
                        // a major are skipped here and appear only through the pick above.
                        for (int jIndex = 0; jIndex < company.Jobs.Count; jIndex++)
                        {
                            var j = company.Jobs[jIndex];

                            if (!string.IsNullOrEmpty(j.Major))
                            {
                                if (!Singleton<UserInfo>.Instance.Me.Major.Contains(j.Major))
                                {
                                    continue;
                                }

                                Transform majorItem = m_ScrollRect.content.Find(itemCount.ToString());
                                if (majorItem == null)
                                {
                                    majorItem = Instantiate(m_JobPrefab, m_ScrollRect.content).transform;
                                    majorItem.name = itemCount.ToString();
                                }

                                // Same range formula as above, with jIndex added to the sequence
                                // index so each major row draws its own value.
                                int majorSalary = (int)((j.Salary.y - j.Salary.x) * GetValue(itemCount + cIndex + i + jIndex)) +
                                             j.Salary.x;

                                majorItem.Find("Icon").GetComponent<Image>().sprite = j.Icon;
                                majorItem.Find("Name").GetComponent<Text>().text = Format("{0}({1})", j.Name, companyName);
                                majorItem.Find("Salary").GetComponent<Text>().text = FormatNumber("年薪：¥{0}", majorSalary);
                                majorItem.GetComponent<Button>().onClick.RemoveAllListeners();
                                majorItem.GetComponent<Button>().onClick.AddListener(() => { ShowDialog(j, companyName, majorSalary); });
                                m_JobInstances.Add(new JobInstance(majorSalary, majorItem));
                                itemCount++;
                            }
                        }
                    }
                }

                // OrderByDescending is stable, so rows with equal salaries keep their creation
                // order. For example, salaries 35000, 80000 and 50000 get sibling indexes 1, 0 and
                // 2.
                var orderedJobs = m_JobInstances.OrderByDescending(job => job.Salary);
                var sortIndex = 0;
                foreach (var job in orderedJobs)
                {
                    // The sibling index sets the display order in the content, so the highest
                    // salary comes first.
                    job.Transform.SetSiblingIndex(sortIndex);
                    sortIndex++;
                    job.Transform.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 显示工作申请弹窗
        /// </summary>
        public void ShowDialog(Job job, string company, int salary)
        {
            // The dialog is cloned from the GameCanvas template into its dialog container, all its
            // text is filled here, and the object is handed to Dialog.AddLast at the end.
            GameObject customBg = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialog,
                MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Transform Dialog = customBg.transform.Find("Dialog");
            Dialog.Find("Header").GetComponent<Text>().text = L.GetString("工作");
            Dialog.Find("Title").GetComponent<Text>().text = job.Name;
            Transform Content = Dialog.Find("Content");
            Text salaryText = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, Content);
            salaryText.text = FormatNumber(L.GetString("薪水：{0}"), salary);

            Text companyText = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, Content);
            companyText.text = Format(L.GetString("公司：{0}"), company);

            Text majorText = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, Content);
            // An empty Major shows the localized placeholder text instead of a blank.
            majorText.text = Format(L.GetString("专业需求：{0}"), (string.IsNullOrEmpty(job.Major) ? L.GetString("无") : job.Major));

            Transform OptionContainer = Dialog.Find("OptionContainer");

            var confirmBtn = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, OptionContainer);
            confirmBtn.transform.Find("Text").GetComponent<Text>().text = L.GetString("申请职位");

            confirmBtn.onClick.AddListener(() =>
            {
                // All three tests must pass: the job's conditions against the player, a major the
                // player holds or none required, and JobTime at least ExperienceRequirement.
                Condition condition = new Condition(Singleton<UserInfo>.Instance.Me);
                // 检查经验
                if (condition.CheckConditions(job.Conditions)
                    && (Singleton<UserInfo>.Instance.Me.Major.Contains(job.Major) || string.IsNullOrEmpty(job.Major))
                    && Singleton<UserInfo>.Instance.Me.JobTime >= job.ExperienceRequirement)
                {
                    // The old job's income is removed under the key company name plus job name,
                    // the same key AppendIncome uses below, and JobTime restarts at zero.
                    if (Singleton<UserInfo>.Instance.Me.Job != null)
                    {
                        Singleton<UserInfo>.Instance.RemoveIncome(
                            Format("{0}{1}", Singleton<UserInfo>.Instance.Me.Company,
                                Singleton<Database>.Instance.GetDatabase<CompanyDatabase>()
                                    ?.GetJob(Singleton<UserInfo>.Instance.Me.Job).Name));
                        Singleton<UserInfo>.Instance.Me.JobTime = 0;
                    }
                    // A military service ends too, as enlisting ends a job, so the player never
                    // earns from both.
                    if (Singleton<UserInfo>.Instance.Me.MilitaryRank != null)
                    {
                        // The income key here is the military name followed by the rank name, the
                        // key MilitaryPanel adds on enlisting.
                        Military military = Singleton<Database>.Instance.GetDatabase<MilitaryDatabase>()?.GetMilitary(Singleton<UserInfo>.Instance.Me.Military);
                        Singleton<UserInfo>.Instance.RemoveIncome(Format("{0}{1}", military?.Name, military?.GetMilitaryRank(Singleton<UserInfo>.Instance.Me.MilitaryRank).Name));
                        Singleton<UserInfo>.Instance.Me.JobTime = 0;
                    }

                    MonoSingleton<Dialog>.Instance().ShowResultDialog(
                        L.GetString("恭喜入职"), Format("我成功拿到了{0}{1}一职", company, job.Name),
                        Display.AddLast);
                    MonoSingleton<HistoryRecord>.Instance().Append(
                        Format(L.GetString("我成功申请了{0}的{1}"), company, job.Name));
                    // The job is stored as its InstanceID together with the company name, and both
                    // are needed later to rebuild the income key when this job is replaced.
                    Singleton<UserInfo>.Instance.Me.Job = job.InstanceID;
                    Singleton<UserInfo>.Instance.Me.Company = company;
                    Singleton<UserInfo>.Instance.Me.Money = salary;
                    Singleton<UserInfo>.Instance.LastJobMoney = salary;
                    Singleton<UserInfo>.Instance.AppendIncome(Format("{0}{1}", company, job.Name), salary);
                    MonoSingleton<Status>.Instance().SwitchLifeStatues(LifeStatus.Employed);
                    // This panel and the Occupation panel are both hidden before the dialog object
                    // is destroyed.
                    HidePanel();
                    MonoSingleton<Status>.Instance().Occupation.HidePanel();
                    Destroy(customBg);
                }
                else
                {
                    // On failure no player state changes; only a history line and a result dialog
                    // are added.
                    MonoSingleton<HistoryRecord>.Instance().Append(
                        Format(L.GetString("我申请{0}的{1}失败了"), company, job.Name));
                    Destroy(customBg);
                    MonoSingleton<Dialog>.Instance().ShowResultDialog(L.GetString("可惜"),
                        Format("我的职位申请没有被{0}通过", company), Display.AddLast);
                }
            });

            MonoSingleton<Dialog>.Instance().AddLast(customBg, AnimType.Scale);
        }
    }
}
