/*
 * Runs a five-question exam and the university enrollment that can follow it. StartExam resets the
 * shared score and the list of shown questions, queues an announcement, then builds five question
 * dialogs. Each answer click adds to m_ShowCount, and the fifth click opens the result dialog,
 * which writes history records and, for the junior high exam, assigns a new high school. The score
 * stored on UserInfo is later read by EducationPanel, where each university's RequiredScore gates
 * a dialog that offers parental payment, a scholarship or a loan. Every successful payment path
 * ends in StartEducations, which switches the player to student status.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    public class Exam : MonoSingleton<Exam>
    {
        /// <summary>
        /// Question source fetched in Start; both random draw methods used by ShowQuestionDialog
        /// read from it.
        /// </summary>
        private QuestionDatabase m_QuestionDatabase;

        /// <summary>
        /// Answers given so far in the current exam; the click that brings it to 5 opens the result
        /// dialog. Only StartExam resets it.
        /// </summary>
        private int m_ShowCount;

        /// <summary>
        /// Hash codes of questions already shown in the current exam, used to reject repeats;
        /// questions are compared by hash code alone.
        /// </summary>
        private List<int> m_QuestionHashCodes;

        /// <summary>
        /// Both fields are set here, so StartExam and ShowQuestionDialog must not run before Unity
        /// has called Start on this object.
        /// </summary>
        private void Start()
        {
            m_QuestionHashCodes = new List<int>();
            m_QuestionDatabase = Singleton<Database>.Instance.GetDatabase<QuestionDatabase>();
        }

        /// <summary>
        /// Resetting the score here means a college exam replaces the junior high score, and
        /// EducationPanel compares only the latest result against RequiredScore.
        /// </summary>
        public void StartExam(ExamType type)
        {
            m_QuestionHashCodes.Clear();
            m_ShowCount = 0;
            Singleton<UserInfo>.Instance.Score = 0;

            // The announcement is queued first so it comes before the five question dialogs, which
            // ShowQuestionDialog also appends with AddLast.
            Dialog.Instance().ShowResultDialog(type == ExamType.TheAcademicTestForTheJuniorHighSchoolStudents ? Localization.L.GetString("中考") : Localization.L.GetString("高考"), Localization.L.GetString("考试要来了，不要紧张哦"), Display.AddLast);
            // Exactly five questions; at 20 points per correct answer the highest possible score
            // is 100.
            for (var i = 0; i < 5; i++)
            {
                ShowQuestionDialog(type);
            }
        }

        public void ShowQuestionDialog(ExamType type)
        {
            Question question;
            // Each case redraws until it gets a question whose hash code is not yet in
            // m_QuestionHashCodes, so no question repeats within one exam.
            switch (type)
            {
                case ExamType.TheAcademicTestForTheJuniorHighSchoolStudents:
                    do
                    {
                        question = m_QuestionDatabase.RandomTheAcademicTestForTheJuniorHighSchoolStudents();
                    } while (m_QuestionHashCodes.Contains(question.GetHashCode()));
                    break;
                case ExamType.TheNationalCollegeEntranceExamination:
                    do
                    {
                        question = m_QuestionDatabase.RandomTheNationalCollegeEntranceExamination();
                    } while (m_QuestionHashCodes.Contains(question.GetHashCode()));
                    break;
                // Only the two exam types are handled; any other value throws before any dialog is
                // built or any hash code is recorded.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            //添加进列表
            m_QuestionHashCodes.Add(question.GetHashCode());

            GameObject dialog = Instantiate(GameCanvas.Instance().CustomDialogNoDestroy, GameCanvas.Instance().DialogContainer);
            dialog.transform.Find("Header").GetComponent<Text>().text = Localization.L.GetString("考试");
            // dialogObject is captured by the answer handlers so the result dialog can be inserted
            // right after the question that was answered last.
            DialogObj dialogObject = new DialogObj(dialog, AnimType.Scale);

            dialog.transform.Find("Title").GetComponent<Text>().text = Localization.L.GetString("请看题");

            Transform content = dialog.transform.Find("Content");
            // With empty content the template's text is left unchanged.
            if (!string.IsNullOrEmpty(question.Content))
            {
                Text titleText = content.Find("Text").GetComponent<Text>();
                titleText.text = question.Content;
            }

            Transform container = dialog.transform.Find("OptionContainer");
            // The first entry in Answer is the correct one: it reuses the template Option button
            // and alone adds 20 points, while the other answers get buttons cloned from
            // GameCanvas.Option that only count the answer.
            for (int i = 0; i < question.Answer.Count; i++)
            {
                string answer = question.Answer[i];
                Button button;
                if (i == 0)
                {
                    button = container.Find("Option").GetComponent<Button>();
                    button.onClick.AddListener(() =>
                    {
                        Singleton<UserInfo>.Instance.Score += 20;
                        Destroy(dialog);
                        m_ShowCount++;
                        // Whichever question is answered fifth passes its own dialog to
                        // ExamResult; for example, answers worth 20, 0, 20, 20 and 0 give a result
                        // of 60.
                        if (m_ShowCount >= 5)
                        {
                            ExamResult(dialogObject, type);
                        }
                    });
                }
                else
                {
                    button = Instantiate(GameCanvas.Instance().Option, container);
                    button.onClick.AddListener(() =>
                    {
                        Destroy(dialog);
                        m_ShowCount++;
                        if (m_ShowCount >= 5)
                        {
                            ExamResult(dialogObject, type);
                        }
                    });
                }
                button.transform.Find("Text").GetComponent<Text>().text = answer;
            }

            // Shuffling runs after every button exists so the correct answer is not always first;
            // each child is moved to a random index bounded by the child count.
            for (int i = 0; i < container.childCount; i++)
            {
                container.GetChild(i).SetSiblingIndex(Utility.Random.GetRandom(container.childCount));
            }

            // The image is added after the shuffle and moved to index 0, so it always sits above
            // the options.
            if (question.Icon != null)
            {
                Image image = Instantiate(GameCanvas.Instance().Image, container);
                image.sprite = question.Icon;
                image.rectTransform.sizeDelta = new Vector2(256f, 256f);
                image.transform.SetSiblingIndex(0);
            }

            Dialog.Instance().AddLast(dialogObject);
        }
        
        /// <summary>
        /// Builds the score dialog and writes the history records at once, before any click. The
        /// junior high path also moves the player to a high school, and only the college path
        /// reacts to the OK button by opening the university choice.
        /// </summary>
        public void ExamResult(DialogObj dialogObj, ExamType type)
        {
            GameObject dialog = Instantiate(GameCanvas.Instance().CustomDialogNoDestroy, GameCanvas.Instance().DialogContainer);
            DialogObj dialogObject = new DialogObj(dialog, AnimType.Scale);

            dialog.transform.Find("Header").GetComponent<Text>().text = Localization.L.GetString("考试");
            dialog.transform.Find("Title").GetComponent<Text>().text = Localization.L.GetString("公布成绩");

            Transform content = dialog.transform.Find("Content");
            Text contentText = content.Find("Text").GetComponent<Text>();
            contentText.text = Utility.Text.Format(Localization.L.GetString("你考了{0}分"), Singleton<UserInfo>.Instance.Score);

            Transform container = dialog.transform.Find("OptionContainer");
            Button button = container.Find("Option").GetComponent<Button>();
            button.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("确定");
            // Closing the college result leads to the university choice, where the score just
            // shown is checked against each RequiredScore.
            button.onClick.AddListener(() =>
            {
                if (type == ExamType.TheNationalCollegeEntranceExamination)
                {
                    Status.Instance().ShowGoToUniversityDialog();
                }
                Destroy(dialog);
            });

            //判断中考还是高考
            if (type == ExamType.TheAcademicTestForTheJuniorHighSchoolStudents)
            {
                // The graduation record must be written before OtherSchoolName is overwritten
                // below, because it reads the old school name.
                HistoryRecord.Instance().Append(Localization.L.GetString("我中考考了{0}分"), Singleton<UserInfo>.Instance.Score);
                HistoryRecord.Instance().Append(Localization.L.GetString("我从{0}毕业了"), Singleton<UserInfo>.Instance.Me.OtherSchoolName);

                //随机高中学校名字
                Singleton<UserInfo>.Instance.Me.OtherSchoolName = Utility.Text.Format(Localization.L.GetString("{0}第{1}中学"), Singleton<UserInfo>.Instance.Me.City, ChineseNumber.GetValue(Utility.Random.GetRandom(1, 10)));

                HistoryRecord.Instance().Append(Localization.L.GetString("我开始上高中了"));

                // Asks the timeline for an event under the "Examination" key once the player has
                // moved to high school.
                EventTimeline.Instance().MustRandomForEvent("Examination", null);
            }
            else
            {
                // The college path records the score and graduation but keeps the school name; no
                // new school is assigned here.
                HistoryRecord.Instance().Append(Localization.L.GetString("我高考考了{0}分"), Singleton<UserInfo>.Instance.Score);
                HistoryRecord.Instance().Append(Localization.L.GetString("我从{0}毕业了"), Singleton<UserInfo>.Instance.Me.OtherSchoolName);
            }

            // AddAfter places the result right after the last answered question instead of at the
            // end of the queue.
            Dialog.Instance().AddAfter(dialogObj, dialogObject);
        }
    }

    public class EducationPanel : Panel
    {
        private ScrollRect m_ScrollRect;

        private GameObject m_UniversityPrefab;

        /// <summary>
        /// Set after the first Init so that OnEnable skips the call Unity makes before Start, when
        /// the scroll view fields are still unset.
        /// </summary>
        private bool m_IsStart = false;

        private void Start()
        {
            m_ScrollRect = transform.Find("Scroll View").GetComponent<ScrollRect>();
            // Template row cloned for each university. It lives under the viewport, not the
            // content, so lookups of rows by index name never return it.
            m_UniversityPrefab = m_ScrollRect.viewport.Find("Item").gameObject;
            Init();
            m_IsStart = true;
        }

        private void OnEnable()
        {
            if (m_IsStart)
            {
                Init();
            }
        }

        /// <summary>
        /// Runs on every enable. It shuffles a copy of the university list, then fills rows named
        /// "0", "1" and so on in order, creating only the rows that do not exist yet.
        /// </summary>
        public void Init()
        {
            UniversityDatabase database = Singleton<Database>.Instance.GetDatabase<UniversityDatabase>();
            if (database != null)
            {
                // ToArray makes a copy, so the shuffle does not reorder the database's own list.
                University[] data = database.Universities.ToArray();
                Utility.Random.RandomArray(data, data.Length);

                for (int i = 0; i < data.Length; i++)
                {
                    // Declared inside the loop so each click handler captures its own university.
                    University scriptableObjectUniversity = data[i];
                    Transform item = m_ScrollRect.content.Find(i.ToString());
                    if (item == null)
                    {
                        item = Instantiate(m_UniversityPrefab, m_ScrollRect.content).transform;
                        item.name = i.ToString();
                    }
                    item.Find("Icon").GetComponent<Image>().sprite = scriptableObjectUniversity.Icon;
                    item.Find("Name").GetComponent<Text>().text = scriptableObjectUniversity.Name;
                    item.Find("RequiredScore").GetComponent<Text>().text = Utility.Text.Format(Localization.L.GetString("分数线：{0}分"), scriptableObjectUniversity.RequiredScore);

                    // Clears the handlers from earlier Init calls; without this a reused row would
                    // run one handler for every past enable.
                    item.GetComponent<Button>().onClick.RemoveAllListeners();
                    item.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // Example: a score of 80 against a RequiredScore of 80 opens the dialog,
                        // while 79 shows the rejection message.
                        if (Singleton<UserInfo>.Instance.Score >= scriptableObjectUniversity.RequiredScore)
                        {
                            ShowDialog(scriptableObjectUniversity);
                        }
                        else
                        {
                            Dialog.Instance().ShowResultDialog(Localization.L.GetString("很遗憾"), Localization.L.GetString("你的高考分数不满足填报大学的录取要求"), Display.AddLast);
                        }
                    });
                    item.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Offers up to three ways to pay for the chosen university. Each success hides this panel
        /// and its parent, destroys the dialog and calls StartEducations, while a failure destroys
        /// only the button that failed.
        /// </summary>
        public void ShowDialog(University university)
        {
            GameObject customDialog = Instantiate(GameCanvas.Instance().CustomDialog, GameCanvas.Instance().DialogContainer);
            Transform dialog = customDialog.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = Localization.L.GetString("大学");
            dialog.Find("Title").GetComponent<Text>().text = university.Name;
            Transform content = dialog.Find("Content");
            Text text = Instantiate(GameCanvas.Instance().Text, content);
            text.text = Localization.L.GetString("选择您想学的专业");
            Transform container = dialog.Find("OptionContainer");
            Dropdown dropDown = Instantiate(GameCanvas.Instance().Dropdown, container);
            dropDown.AddOptions(university.Majors);
            // Stores the major shown on the dropdown label when the dialog opens, and again each
            // time another major is picked.
            Singleton<UserInfo>.Instance.Majorname = dropDown.transform.Find("Label").GetComponent<Text>().text;
            dropDown.onValueChanged.AddListener(_ => Singleton<UserInfo>.Instance.Majorname = dropDown.captionText.text);

            //申请
            if (Singleton<UserInfo>.Instance.Me.Father != null || Singleton<UserInfo>.Instance.Me.Mother != null)
            {
                Person father = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Father);
                Person mother = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Mother);
                if (father?.IsDead == false || mother?.IsDead == false)
                {
                    Button askForParent = Instantiate(GameCanvas.Instance().Option, container);
                    askForParent.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("希望父母出钱");
                    askForParent.onClick.AddListener(() =>
                    {
                        // A value below 0.7 means the parents pay outright; otherwise the average
                        // relationship of the living parents decides.
                        if (Utility.RandomSequence.GetValue(25) < 0.7)
                        {
                            HistoryRecord.Instance().Append(Utility.Text.Format(Localization.L.GetString("我选择了{0}{1}父母将帮你支付大学学费"), university.Name, dropDown.captionText.text));

                            gameObject.SetActive(false);
                            gameObject.transform.parent.gameObject.SetActive(false);
                            Destroy(customDialog);
                            StartEducations(university);
                        }
                        else
                        {
                            // Integer average over living parents; number is at least 1 because
                            // the button exists only when one of them is alive. Example: 90 and 75
                            // give 165 / 2 = 82, above 80, so they pay; a lone parent at exactly
                            // 80 refuses.
                            int relationsSum = 0;
                            int number = 0;

                            if (father?.IsDead == false)
                            {
                                number++;
                                relationsSum += father.Relationship;
                            }

                            if (mother?.IsDead == false)
                            {
                                number++;
                                relationsSum += mother.Relationship;
                            }

                            relationsSum /= number;

                            if (relationsSum > 80)
                            {
                                HistoryRecord.Instance().Append(Utility.Text.Format(Localization.L.GetString("我选择了{0}{1}"), university.Name, dropDown.captionText.text));

                                gameObject.SetActive(false);
                                gameObject.transform.parent.gameObject.SetActive(false);
                                Destroy(customDialog);
                                StartEducations(university);
                            }
                            else
                            {
                                HistoryRecord.Instance().Append(Localization.L.GetString("我的父母拒绝帮我支付上学的费用"));

                                Dialog.Instance().ShowResultDialog(Localization.L.GetString("好吧"), Localization.L.GetString("你的父母拒绝帮你支付上学的费用"), Display.Immediately);
                                // Removing the button prevents retrying the same request.
                                Destroy(askForParent.gameObject);
                            }
                        }
                    });
                }
            }

            Button applyforAScholarship = Instantiate(GameCanvas.Instance().Option, container);
            applyforAScholarship.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("申请奖学金");
            applyforAScholarship.onClick.AddListener(() =>
            {
                // function.IsNull() lets a university with no scholarship condition accept every
                // applicant; otherwise the condition built from ScholarshipCondition and its
                // parameter is evaluated against the player.
                Condition condition = new Condition(Singleton<UserInfo>.Instance.Me);
                var function =
                    new Function<bool>(typeof(Condition), university.ScholarshipCondition, university.ScholarshipConditionPara);
                if (function.IsNull() || function.Invoke(condition))
                {
                    HistoryRecord.Instance().Append(Utility.Text.Format(Localization.L.GetString("我选择了{0}{1}并且申请奖学金成功"), university.Name, dropDown.captionText.text));

                    gameObject.SetActive(false);
                    gameObject.transform.parent.gameObject.SetActive(false);
                    Destroy(customDialog);
                    StartEducations(university);
                }
                else
                {
                    HistoryRecord.Instance().Append(Localization.L.GetString("我的奖学金申请没有被通过"));

                    Dialog.Instance().ShowResultDialog(Localization.L.GetString("好吧"), Localization.L.GetString("你的奖学金申请没有被通过！"), Display.Immediately);
                    Destroy(applyforAScholarship.gameObject);
                }
            });

            // The loan involves no check, so this option always leads to enrollment.
            Button applyforALoan = Instantiate(GameCanvas.Instance().Option, container);
            applyforALoan.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("申请助学贷款");
            applyforALoan.onClick.AddListener(() =>
            {
                // The loan covers the full course: annual tuition times years, e.g. 5000 × 4 =
                // 20000; it uses the major picked in the dropdown.
                Singleton<UserInfo>.Instance.Me.BankAccount.UnconditionalLoan(Utility.Text.Format(Localization.L.GetString("{0}{1}助学贷款"), university.Name, Singleton<UserInfo>.Instance.Majorname), university.AnnualTuition * university.Years, Singleton<UserInfo>.Instance.Me);

                HistoryRecord.Instance().Append(Localization.L.GetString("我选择了{0}{1}并且申请了助学贷款"), university.Name, dropDown.captionText.text);

                gameObject.SetActive(false);
                gameObject.transform.parent.gameObject.SetActive(false);
                Destroy(customDialog);
                StartEducations(university);
            });

            Dialog.Instance().AddLast(customDialog, AnimType.Scale);
        }

        public void StartEducations(University university)
        {
            Dialog.Instance().ShowResultDialog(Localization.L.GetString("恭喜"), Utility.Text.Format(Localization.L.GetString("你已经被{0}录取，收拾好行李准备出发吧！"), university.Name), Display.AddLast);
            // Enrollment clears job, company and military fields with their incomes and resets the
            // year counter so university years are counted from zero.
            Singleton<UserInfo>.Instance.Me.University = university.InstanceID;

            Status.Instance().SwitchLifeStatues(LifeStatus.Student);
            Singleton<UserInfo>.Instance.UniversityName = university.Name;
            // years holds the course length and AlreadyUniversityyear the years completed, e.g. 4
            // and 0 at enrollment for a four-year university.
            Singleton<UserInfo>.Instance.years = university.Years;
            Singleton<UserInfo>.Instance.AlreadyUniversityyear = 0;
            Singleton<UserInfo>.Instance.isStartUniversity = true;
            Singleton<UserInfo>.Instance.isGraduate = false;
            Singleton<UserInfo>.Instance.Me.Job = null;
            Singleton<UserInfo>.Instance.Me.MilitaryRank = null;
            Singleton<UserInfo>.Instance.Me.Company = null;
            Singleton<UserInfo>.Instance.Me.Military = null;
            Singleton<UserInfo>.Instance.Incomes.Clear();
            Singleton<UserInfo>.Instance.Me.JobTime = 0;
        }
    }
}
