/*
 * Runs a paid quiz mini-game as a chain of dialogs. EnterSuperBrain gates entry,
 * SureEnterSuperBrainPanel asks the player to confirm the fee, ActionSuperBrain charges it, and
 * then ActionQuestion and RealAnswer repeat until the player answers wrong, quits or reaches the
 * cap. Each button's listener destroys its own dialog before it calls the next step. Progress is
 * kept in UserInfo.Instance.RightNumber and AllBrainMoney, not in the panel. Every ending path
 * (GiveBestMoney, GiveUpAnswer, ErrorAnswer) resets RightNumber to 0 and hides ActivitiesPanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Localization;

namespace MyLife
{
    public class SuperBrainPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in Start. ActionQuestion draws every question from it, so Start must have run before
        /// the first question is built.
        /// </summary>
        QuestionDatabase m_QuestionDatabase;
        /// <summary>
        /// Hash codes of the questions already asked in the current run. The list is cleared only
        /// when entry succeeds in EnterSuperBrain, so repeats are blocked for a whole run but not
        /// across runs.
        /// </summary>
        List<int> m_QuestionHashCodes;
        void Start()
        {
            m_QuestionDatabase = Database.Instance.GetDatabase<QuestionDatabase>();
            m_QuestionHashCodes = new List<int>();
        }
        void Update()
        {

        }


        public GameObject ActivitiesPanel;
        /// <summary>
        /// Entry succeeds only when IsFirstDoSomething("SuperBrain") is true and a draw from
        /// MT19937.Real2 falls below 0.5, so an eligible attempt is still refused about half the
        /// time. Because &amp;&amp; short-circuits, the random draw happens only when the first
        /// check passes. A refusal shows a tap-to-close dialog and charges nothing.
        /// </summary>
        public void EnterSuperBrain()
        {
            if (UserInfo.Instance.YearData.IsFirstDoSomething("SuperBrain") && MersenneTwister.MT19937.Real2() < 0.5f)
            {
                // Starts a fresh run, so questions seen in an earlier run can come up again.
                m_QuestionHashCodes.Clear();
                SureEnterSuperBrainPanel();

            }
            else
            {
                GameObject dialog = GameObject.Instantiate(GameCanvas.Instance().CustomDialogTapDestroy, GameCanvas.Instance().DialogContainer);
                Transform panel = dialog.transform.Find("Dialog");
                panel.Find("Header").GetComponent<Text>().text = L.GetString("超级大脑");
                panel.Find("Title").GetComponent<Text>().text = L.GetString("抱歉");
                Transform content = panel.Find("Content");
                Text line1 = GameObject.Instantiate(GameCanvas.Instance().Text, content);

                line1.text = L.GetString("您未通过审批，无法参与超级大脑活动");
                Dialog.Instance().AddLast(dialog);

            }

        }



        /// <summary>
        /// Only shows the fee and waits for the player. The money is checked and charged later in
        /// ActionSuperBrain, after confirmation. Cancelling just closes the dialog.
        /// </summary>
        public void SureEnterSuperBrainPanel()
        {
            // Entry fee. SureFiveAsk and GiveBestMoney hard-code the same 2000 as the base of
            // their prize formulas, so change them together.
            int price = 2000;
            GameObject customBg = GameObject.Instantiate<GameObject>(GameCanvas.Instance().CustomDialog, GameCanvas.Instance().DialogContainer);


            Transform dialog = customBg.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = L.GetString("超级大脑");
            dialog.Find("Title").GetComponent<Text>().text = L.GetString("入场");
            Transform content = dialog.Find("Content");


            Text line1 = GameObject.Instantiate(GameCanvas.Instance().Text, content);
            line1.text = L.GetString("是否确定参加超级大脑活动");

            Text line2 = GameObject.Instantiate(GameCanvas.Instance().Text, content);
            line2.text = L.GetString("入场费：¥") + Utility.Text.FormatNumber(price);

            Text line3 = GameObject.Instantiate(GameCanvas.Instance().Text, content);
            line3.text = L.GetString("温馨提示：答对五题获得奖励，之后，每对一题奖金增加，回答错误，奖金清零，选择放弃，获得当前所有奖金,最高奖励可达千万");


            Transform options = dialog.Find("OptionContainer");

            Button b_sure = GameObject.Instantiate(GameCanvas.Instance().Option, options);
            b_sure.transform.Find("Text").GetComponent<Text>().text = L.GetString("确定");
            b_sure.onClick.AddListener(() =>
            {
                Destroy(customBg);
                ActionSuperBrain(price);

            });

            Button b_cancel = GameObject.Instantiate(GameCanvas.Instance().Option, options);
            b_cancel.transform.Find("Text").GetComponent<Text>().text = L.GetString("我再想想");

            b_cancel.onClick.AddListener(() =>
            {

                Destroy(customBg);

            });

            Dialog.Instance().AddLast(customBg);
        }


        /// <summary>
        /// The money is checked only when the player confirms. If they have too little, the
        /// no-money dialog appears and nothing is deducted. On success the fee is deducted before
        /// any question is asked, so a wrong answer loses it.
        /// </summary>
        public void ActionSuperBrain(int price)
        {
            if (UserInfo.Instance.Money < price)
            {
                Dialog.Instance().ShowNoMoneyDialog();

            }
            else
            {
                UserInfo.Instance.UpdateMoney(-price);
                GameObject customBg = GameObject.Instantiate<GameObject>(GameCanvas.Instance().CustomDialog, GameCanvas.Instance().DialogContainer);
                Transform dialog = customBg.transform.Find("Dialog");
                dialog.Find("Header").GetComponent<Text>().text = L.GetString("超级大脑");
                dialog.Find("Title").GetComponent<Text>().text = L.GetString("入场");
                Transform content = dialog.Find("Content");


                Text line1 = GameObject.Instantiate(GameCanvas.Instance().Text, content);
                line1.text = L.GetString("准备好哦，马上开始答题了");

                Transform options = dialog.Find("OptionContainer");

                Button b_sure = GameObject.Instantiate(GameCanvas.Instance().Option, options);
                b_sure.transform.Find("Text").GetComponent<Text>().text = L.GetString("确定");
                // The first question is built only when this is tapped, after this dialog has been
                // destroyed.
                b_sure.onClick.AddListener(() =>
                {
                    Destroy(customBg);
                    ActionQuestion();
                });

                Dialog.Instance().AddLast(customBg);
            }
        }


        /// <summary>
        /// Builds one question dialog. Answer[0] is treated as the correct answer: its button
        /// increments RightNumber and continues through RealAnswer. Every other answer's button
        /// ends the run through ErrorAnswer.
        /// </summary>
        public void ActionQuestion()
        {
            Question question;
            // Redraws until it gets a question not asked this run. Questions are compared by
            // GetHashCode, not by reference.
            do
            {
                question = m_QuestionDatabase.RandomSuperBrainQuestions();
            } while (m_QuestionHashCodes.Contains(question.GetHashCode()));
            m_QuestionHashCodes.Add(question.GetHashCode());

            GameObject dialog = GameObject.Instantiate<GameObject>(GameCanvas.Instance().CustomDialogNoDestroy, GameCanvas.Instance().DialogContainer);

            dialog.transform.Find("Header").GetComponent<Text>().text = L.GetString("超级大脑");
            dialog.transform.Find("Title").GetComponent<Text>().text = L.GetString("请看题");
            Transform content = dialog.transform.Find("Content");

            // Empty Content leaves the Text child's existing text unchanged.
            if (!string.IsNullOrEmpty(question.Content))
            {
                var txt = content.Find("Text").GetComponent<Text>();
                txt.text = question.Content;
            }

            Transform options = dialog.transform.Find("OptionContainer");

            for (int i = 0; i < question.Answer.Count; i++)
            {
                var answer = question.Answer[i];

                Button b;

                // The prefab already holds one Option button, and it is reused for the correct
                // answer. The wrong answers get freshly instantiated buttons.
                if (i == 0)
                {
                    b = options.Find("Option").GetComponent<Button>();
                    b.onClick.AddListener(() =>
                    {
                        Destroy(dialog);
                        UserInfo.Instance.RightNumber++;
                        RealAnswer();
                    });
                }
                else
                {
                    b = GameObject.Instantiate(GameCanvas.Instance().Option, options);
                    b.onClick.AddListener(() =>
                    {
                        Destroy(dialog);
                        ErrorAnswer();
                    });
                }
                b.transform.Find("Text").GetComponent<Text>().text = answer;
            }
            // Shuffles the answers by moving each child to a random sibling index, so the correct
            // answer is not always first. This runs before the icon is added, so the image is
            // never part of the shuffle.
            for (int i = 0; i < options.childCount; ++i)
                options.GetChild(i).SetSiblingIndex(Utility.Random.GetRandom(options.childCount));

            // The image is added to OptionContainer after the shuffle and moved to index 0, so it
            // sits above the answer buttons.
            if (question.Icon != null)
            {
                var image = GameObject.Instantiate(GameCanvas.Instance().Image, options);
                image.sprite = question.Icon;
                image.rectTransform.sizeDelta = new Vector2(256, 256);
                image.transform.SetSiblingIndex(0);
            }
            Dialog.Instance().AddLast(dialog);
        }

        /// <summary>
        /// Branches on the count with this answer added. Counts up to 4 ask another question, 5–14
        /// offer the quit-or-continue choice, and 15 and above pay the top prize.
        /// </summary>
        public void RealAnswer()
        {
            if (UserInfo.Instance.RightNumber > 14)
            {
                GiveBestMoney();

            }
            else if (UserInfo.Instance.RightNumber > 4 && UserInfo.Instance.RightNumber < 15)
            {
                SureFiveAsk();
            }
            else
            {
                ActionQuestion();
            }
        }

        /// <summary>
        /// Ends the run with the fixed top prize, credits it to the player's money, logs it and
        /// resets the counter.
        /// </summary>
        public void GiveBestMoney()
        {
            // 2000 × 2^15 = 65,536,000, which fits in an int. SureFiveAsk's formula at a count of
            // 15 would give only 2000 × 2^11 = 4,096,000, so the top prize is a separate jump.
            UserInfo.Instance.AllBrainMoney = 2000 * (int)Math.Pow(2, 15);

            GameObject dialog = GameObject.Instantiate(GameCanvas.Instance().CustomDialogTapDestroy, GameCanvas.Instance().DialogContainer);

            Transform panel = dialog.transform.Find("Dialog");
            panel.Find("Header").GetComponent<Text>().text = L.GetString("超级大脑");
            panel.Find("Title").GetComponent<Text>().text = L.GetString("游戏结束");
            Transform content = panel.Find("Content");
            Text line1 = GameObject.Instantiate(GameCanvas.Instance().Text, content);

            line1.text = L.GetString("恭喜获得最高大奖¥") + Utility.Text.FormatNumber(UserInfo.Instance.AllBrainMoney);

            UserInfo.Instance.UpdateMoney(UserInfo.Instance.AllBrainMoney);

            HistoryRecord.Instance().Append(L.GetString("参加超级大脑活动，获得了最高大奖¥") + Utility.Text.FormatNumber(UserInfo.Instance.AllBrainMoney));//写入历史记录

            Dialog.Instance().AddLast(dialog);
            // Reset after the payout so the next run counts from zero.
            UserInfo.Instance.RightNumber = 0;
            ActivitiesPanel.SetActive(false);
        }
        /// <summary>
        /// Reached with 5 to 14 correct answers. AllBrainMoney is recomputed from the count each
        /// time, so it doubles with each correct answer: 5 gives 2000 × 2^1 = 4,000, 10 gives
        /// 128,000 and 14 gives 2,048,000. Continuing asks another question, and a wrong answer
        /// there pays nothing.
        /// </summary>
        public void SureFiveAsk()
        {
            UserInfo.Instance.AllBrainMoney = 2000 * (int)Math.Pow(2, UserInfo.Instance.RightNumber - 4);

            GameObject customBg = GameObject.Instantiate<GameObject>(GameCanvas.Instance().CustomDialog, GameCanvas.Instance().DialogContainer);




            Transform dialog = customBg.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = L.GetString("超级大脑");
            dialog.Find("Title").GetComponent<Text>().text = L.GetString("战绩");
            Transform content = dialog.Find("Content");

            Text t1 = GameObject.Instantiate(GameCanvas.Instance().Text, content);
           t1.text = L.GetString("您当前答对题数：") + UserInfo.Instance.RightNumber;

            Text t2 = GameObject.Instantiate(GameCanvas.Instance().Text, content);
            t2.text = L.GetString("请问是否继续");

            Text t3 = GameObject.Instantiate(GameCanvas.Instance().Text, content);
            t3.text = L.GetString("当前奖金数：¥") + Utility.Text.FormatNumber(UserInfo.Instance.AllBrainMoney);


            Transform options = dialog.Find("OptionContainer");

            Button b_sure = GameObject.Instantiate(GameCanvas.Instance().Option, options);
            b_sure.transform.Find("Text").GetComponent<Text>().text = L.GetString("继续");
            b_sure.onClick.AddListener(() =>
            {
                Destroy(customBg);
                ActionQuestion();

            });

            Button b_cancel = GameObject.Instantiate(GameCanvas.Instance().Option, options);
            b_cancel.transform.Find("Text").GetComponent<Text>().text = L.GetString("还是算了吧");

            // Quitting banks the amount this dialog just showed, through GiveUpAnswer.
            b_cancel.onClick.AddListener(() =>
            {

                Destroy(customBg);
                GiveUpAnswer();
            });

            Dialog.Instance().AddLast(customBg);
        }

        /// <summary>
        /// Pays out AllBrainMoney as it stands. When reached from SureFiveAsk's dialog, that is the
        /// amount the dialog displayed. The entry fee is not refunded on top.
        /// </summary>
        public void GiveUpAnswer()
        {
            GameObject dialog = GameObject.Instantiate(GameCanvas.Instance().CustomDialogTapDestroy, GameCanvas.Instance().DialogContainer);

            Transform panel = dialog.transform.Find("Dialog");
            panel.Find("Header").GetComponent<Text>().text = L.GetString("超级大脑");
            panel.Find("Title").GetComponent<Text>().text = L.GetString("游戏结束");
            Transform content = panel.Find("Content");
            Text line1 = GameObject.Instantiate(GameCanvas.Instance().Text, content);

            line1.text = L.GetString("恭喜获得¥") + Utility.Text.FormatNumber(UserInfo.Instance.AllBrainMoney);

            UserInfo.Instance.UpdateMoney(UserInfo.Instance.AllBrainMoney);
            HistoryRecord.Instance().Append(L.GetString("参加超级大脑活动，获得了¥") + Utility.Text.FormatNumber(UserInfo.Instance.AllBrainMoney));//写入历史记录
            Dialog.Instance().AddLast(dialog);
            UserInfo.Instance.RightNumber = 0;
            ActivitiesPanel.SetActive(false);
        }
        /// <summary>
        /// Ends the run with no payout. The entry fee stays spent, and only a history entry records
        /// the attempt.
        /// </summary>
        public void ErrorAnswer()
        {
            GameObject dialog = GameObject.Instantiate(GameCanvas.Instance().CustomDialogTapDestroy, GameCanvas.Instance().DialogContainer);

            Transform panel = dialog.transform.Find("Dialog");
            panel.Find("Header").GetComponent<Text>().text = L.GetString("超级大脑");
            panel.Find("Title").GetComponent<Text>().text = L.GetString("可惜");
            Transform content = panel.Find("Content");
            Text line1 = GameObject.Instantiate(GameCanvas.Instance().Text, content);

            line1.text = L.GetString("回答错误，无法获得奖金");
            HistoryRecord.Instance().Append(L.GetString("答题失败了，没有获得奖金"));//写入历史记录
            UserInfo.Instance.RightNumber = 0;
            Dialog.Instance().AddLast(dialog);
            ActivitiesPanel.SetActive(false);
        }

    }
}
