/*
 * Advances the player's life by one year and keeps the occupation text in step with the life
 * status. NextYear drives the year in a fixed order: it ages the living, copies and then resets
 * the yearly data, and pays incomes and loans. It then moves schooling, prison and addictions,
 * draws the yearly event, handles relatives and checks natural death before it refreshes the UI
 * and saves. SwitchLifeStatues sets LifeStatus, IsDead and Occupation together, and the schooling
 * steps go through it.
 */
using System.Collections.Generic;
using System.Linq;
using Localization;
using UnityEngine;

namespace MyLife
{
    /// <summary>
    /// The player's life status and the yearly step (the main screen's next-year button).
    /// </summary>
    public class Status : MonoSingleton<Status>
    {
        public Occupation Occupation;

        public void SwitchLifeStatues(LifeStatus status)
        {
            var me = UserInfo.Instance.Me;
            // The status is set first because OccupationText reads it; Death marks the player
            // dead, and any other status clears IsDead.
            me.LifeStatus = status;
            me.IsDead = status == LifeStatus.Death;
            me.Occupation = OccupationText(me);
            PlayerInfo.Instance().UpdateOccuptionUI();
        }

        /// <summary>After the college exam: the occupation panel opens on the university list.</summary>
        public void ShowGoToUniversityDialog()
        {
            Occupation.ShowPanel();
            Occupation.EducationPanel.ShowPanel();
        }

        /// <summary>
        /// One year passes: ages, log title, incomes, schooling, prison, addictions, the yearly
        /// event, relatives' deaths and tuition, the player's natural death, then refresh and save.
        /// </summary>
        public void NextYear()
        {
            var user = UserInfo.Instance;
            var me = user.Me;
            // A dead or missing player makes the button do nothing, so no aging, payment or save
            // happens.
            if (me == null || me.LifeStatus == LifeStatus.Death)
            {
                return;
            }
            var history = HistoryRecord.Instance();
            var persons = Singleton<PersonCollection>.Instance;

            AudioManager.Instance().PlayUISound(AudioEnum.下一年);
            // Only the living age; the dead keep the age they died at.
            foreach (var person in persons.Persons.Where(p => !p.IsDead))
            {
                person.Age++;
                person.UpdateAvatar();
            }
            history.AppendTitle(Utility.Text.Format(L.GetString("{0}岁"), me.Age));
            // The chances gathered during the past year are rolled below, after the reset.
            var addictionChances = new Dictionary<string, int>(user.YearData.AddictionProbabilityDictionary);
            user.YearData.Reset(me);

            PayYear(user, me);
            MoveSchooling(user, me, history);

            // Prison counts down once a year, so a sentence of 2 years releases on the second
            // call, when the counter reaches zero.
            if (me.LifeStatus == LifeStatus.Prison)
            {
                user.PrisinYears--;
                if (user.PrisinYears <= 0)
                {
                    Prison.Instance().Release();
                }
            }

            foreach (var chance in addictionChances)
            {
                // Random.Range over ints excludes 100, so a chance of 30 hits 30 of 100 draws, 100
                // or more is certain and 0 or less never hits; an addiction already held is not
                // rolled again.
                if (!me.Addictions.Contains(chance.Key) && Random.Range(0, 100) < chance.Value)
                {
                    me.Addictions.Add(chance.Key);
                    history.Append(L.GetString("我染上了{0}"), chance.Key);
                    Dialog.Instance().ShowGetAddicationDialog(new Addiction { Name = chance.Key });
                }
            }

            if (me.Age == 14)
            {
                PlayerInfo.Instance().ShowSexualityDialog();
            }

            // The event is drawn after the schooling and prison moves, so its tag reflects this
            // year's new status.
            EventTimeline.Instance().RandomForEvent(StageTag(me));

            MoveRelatives(me, persons);

            // Death is checked after the event and relatives, so those still run in the year the
            // player dies.
            if (me.Health <= 0 || DiesOfAge(me.Age))
            {
                me.Dead(L.GetString("自然死亡"));
            }

            user.UpdateAllProperty();
            GameCanvas.Instance().Save();
        }

        /// <summary>Pays the yearly incomes, counts the job year and takes the loan installments.</summary>
        private static void PayYear(UserInfo user, Person me)
        {
            // A zero total is neither added to the balance nor logged.
            int income = user.Incomes.Values.Sum();
            if (income != 0)
            {
                user.UpdateMoney(income);
                HistoryRecord.Instance().Append(L.GetString("我今年的收入是¥{0}"), Utility.Text.FormatNumber(income));
            }
            // Only working and serving years count toward JobTime; installments are taken in every
            // living year, prison included.
            if (me.LifeStatus == LifeStatus.Employed || me.LifeStatus == LifeStatus.MilitaryService)
            {
                me.JobTime++;
            }
            me.BankAccount.PayInstallments();
        }

        private void MoveSchooling(UserInfo user, Person me, HistoryRecord history)
        {
            // The branches are exclusive, so at most one schooling step happens per year, and the
            // university counter advances only when no earlier branch matched: with years 4 and
            // the counter at 3, the pre-increment makes it 4 and graduation happens. School starts
            // at 6 and 12 are skipped in prison.
            if ((me.Age == 6 || me.Age == 12) && me.LifeStatus != LifeStatus.Prison)
            {
                me.OtherSchoolName = Utility.Text.Format(L.GetString(me.Age == 6 ? "{0}第{1}小学" : "{0}第{1}中学"),
                    me.City, ChineseNumber.GetValue(Utility.Random.GetRandom(1, 10)));
                SwitchLifeStatues(LifeStatus.Student);
                history.Append(L.GetString("我开始在{0}上学了"), me.OtherSchoolName);
            }
            else if (me.Age == 15 && me.LifeStatus == LifeStatus.Student)
            {
                Exam.Instance().StartExam(ExamType.TheAcademicTestForTheJuniorHighSchoolStudents);
            }
            else if (me.Age == 18 && me.LifeStatus == LifeStatus.Student)
            {
                // Leaving school: choosing a university after the exam makes a student again.
                SwitchLifeStatues(LifeStatus.Unemployed);
                Exam.Instance().StartExam(ExamType.TheNationalCollegeEntranceExamination);
            }
            else if (user.isStartUniversity && !user.isGraduate && ++user.AlreadyUniversityyear >= user.years)
            {
                user.isGraduate = true;
                user.isStartUniversity = false;
                me.Major.Add(user.Majorname);
                // Graduating in prison still records the major and the log line but keeps the
                // Prison status.
                if (me.LifeStatus != LifeStatus.Prison)
                {
                    SwitchLifeStatues(LifeStatus.Unemployed);
                }
                history.Append(L.GetString("我从{0}{1}专业毕业了"), user.UniversityName, user.Majorname);
            }
            else if (me.Age == 60 && (me.LifeStatus == LifeStatus.Employed || me.LifeStatus == LifeStatus.MilitaryService))
            {
                // The career stays for the tombstone; only its incomes end.
                user.Incomes.Clear();
                SwitchLifeStatues(LifeStatus.Retirement);
                history.Append(L.GetString("我退休了"));
            }
        }

        /// <summary>Relatives may die of age; a child of 18 asks for university tuition.</summary>
        private static void MoveRelatives(Person me, PersonCollection persons)
        {
            // Missing parents or lover are null ids; the filter below drops any id that finds no
            // person and every dead relative.
            var relatives = new List<int?> { me.Father, me.Mother, me.Lover };
            relatives.AddRange(me.Children.Select(id => (int?)id));
            var universities = Database.Instance.GetDatabase<UniversityDatabase>()?.Universities;
            foreach (var relative in relatives.Select(persons.FindPerson).Where(p => p != null && !p.IsDead))
            {
                if (DiesOfAge(relative.Age))
                {
                    relative.Dead(L.GetString("自然死亡"));
                }
                else if (relative.Age == 18 && me.Children.Contains(relative.InstanceID) && universities?.Count > 0)
                {
                    var university = universities[Random.Range(0, universities.Count)];
                    var major = university.Majors[Random.Range(0, university.Majors.Count)];
                    Dialog.Instance().ShowPayTuitionForChildren(relative, university, major);
                }
            }
        }

        /// <summary>From 80 on a rising chance (5 points a year), certain at 100.</summary>
        private static bool DiesOfAge(int age)
        {
            // Each year past 80 adds 5 in 100: at 81 the chance is 5%, at 85 it is 25%, at 99 it
            // is 95%, and from 100 on death is certain.
            return age >= 100 || (age > 80 && Random.Range(0, 100) < (age - 80) * 5);
        }

        private static string StageTag(Person me)
        {
            if (me.LifeStatus == LifeStatus.Prison)
            {
                return "Prison";
            }
            // Prison overrides age; the bands are 0–5 Baby, 6–11 Child, 12–17 Teen, 18–59 Adult
            // and 60 on Elder.
            return me.Age < 6 ? "Baby" : me.Age < 12 ? "Child" : me.Age < 18 ? "Teen" : me.Age < 60 ? "Adult" : "Elder";
        }

        private static string OccupationText(Person me)
        {
            switch (me.LifeStatus)
            {
                case LifeStatus.Infant:
                    return L.GetString("婴儿");
                case LifeStatus.Student:
                    return L.GetString("学生");
                case LifeStatus.Employed:
                    // Job and rank names come through null-conditional lookups, so a missing
                    // database or entry yields a null occupation.
                    return Database.Instance.GetDatabase<CompanyDatabase>()?.GetJob(me.Job)?.Name;
                case LifeStatus.MilitaryService:
                    return Database.Instance.GetDatabase<MilitaryDatabase>()?.GetMilitary(me.Military)?.GetMilitaryRank(me.MilitaryRank)?.Name;
                case LifeStatus.Retirement:
                    return L.GetString("退休");
                case LifeStatus.Prison:
                    return L.GetString("囚犯");
                case LifeStatus.Death:
                    return L.GetString("已故");
                default:
                    return L.GetString("无业");
            }
        }
    }
}
