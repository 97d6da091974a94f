/*
 * Builds the activity dialogs behind the mind-and-body panel: gym, library, yoga and cinema.
 * ExerciseBody, GoToLibrary and Meditation each build a CustomDialog with a description and two
 * option buttons. The confirming option passes that dialog to GoToGym, GoToLib or GoToMeditation;
 * the other option passes it to DestroyCus. Each GoTo method removes the chooser, hides the
 * panels, charges any fee and applies stat gains, but only when YearData.IsFirstDoSomething is
 * true for its key. It then shows a tap-to-dismiss result dialog unless
 * EventTimeline.RandomForEvent reported true, and appends a history line. GoToMovie instead uses
 * Dialog.ShowConfirmDialog, and its outcome depends on whether a reward video is ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    /// <summary>
    /// 身心
    /// </summary>
    public class MindAndBodyPanel : Panel
    {
        public void ExerciseBody()
        {
            // The dialog is created under DialogContainer, and its children are looked up by the
            // fixed names "Dialog", "Header", "Title", "Content" and "OptionContainer", so the
            // CustomDialog prefab must keep those names.
            GameObject cusDiag = GameObject.Instantiate(GameCanvas.Instance().CustomDialog, GameCanvas.Instance().DialogContainer);
            Transform dialog = cusDiag.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = Localization.L.GetString("锻炼");
            dialog.Find("Title").GetComponent<Text>().text = Localization.L.GetString("健身房");
            Transform parent = dialog.Find("Content");
            var description = GameObject.Instantiate(GameCanvas.Instance().Text, parent);

            description.text = Localization.L.GetString("去健身房锻炼身体");

            // The fee lives only in this local, so the label below and the check in GoToGym cannot
            // drift apart; the lambda captures it, so 21 is what GoToGym receives.
            int cost = 21;
            var moneyCost = GameObject.Instantiate(GameCanvas.Instance().Text, parent);
            moneyCost.text = Localization.L.GetString("花费：¥") + cost;


            Transform container = dialog.Find("OptionContainer");
            Button goGym = GameObject.Instantiate(GameCanvas.Instance().Option, container);
            goGym.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("去健身房");
            // Passing cusDiag lets GoToGym destroy this chooser before it shows its own result or
            // notice dialog.
            goGym.onClick.AddListener(() =>
            {
                GoToGym(cost, cusDiag);
          

            });
            Button notGo = GameObject.Instantiate(GameCanvas.Instance().Option, container);
            notGo.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("我再想想");
            notGo.onClick.AddListener(() =>
            {
                DestroyCus(cusDiag);
            });
            // The dialog is built completely before it is handed to Dialog for display with the
            // scale animation.
            Dialog.Instance().AddLast(cusDiag, AnimType.Scale);
        }

        public void GoToGym(int cost, GameObject cus)
        {
            // The chooser is destroyed and the panels hidden before the money check, so both the
            // paid branch and the not-enough-money branch start with no chooser on screen.
            Destroy(cus);
            HideAllPanel();
            // This is a strict less-than, so a balance equal to the fee is enough: with 21 money
            // and a cost of 21 the player pays and is left with 0.
            if (UserInfo.Instance.Money < cost)
            {
                // Nothing is charged or recorded on this branch; only a notice in the
                // tap-to-destroy dialog variant is shown.
                GameObject cusDiag2 = GameObject.Instantiate(GameCanvas.Instance().CustomDialogTapDestroy, GameCanvas.Instance().DialogContainer);
                Transform dialog2 = cusDiag2.transform.Find("Dialog");
                dialog2.Find("Header").GetComponent<Text>().text = Localization.L.GetString("通知");
                dialog2.Find("Title").GetComponent<Text>().text = Localization.L.GetString("钱不够");
                Transform parent2 = dialog2.Find("Content");
                var notice = GameObject.Instantiate(GameCanvas.Instance().Text, parent2);
                notice.text = Localization.L.GetString("你所拥有的钱不足以支付费用");
                Dialog.Instance().AddLast(cusDiag2, AnimType.Scale);
            }
            else
            {
                UserInfo.Instance.UpdateMoney(-cost);
                bool random = false;
                // Health and happiness rise only when IsFirstDoSomething returns true for
                // "GoToGym"; the integer Random.Range excludes its upper bound, so each gain is 2,
                // 3 or 4. The money is still taken on every paid visit.
                if (UserInfo.Instance.YearData.IsFirstDoSomething("GoToGym"))
                {
                    UserInfo.Instance.UpdateHealth(UnityEngine.Random.Range(2, 5));
                    UserInfo.Instance.UpdateHappiness(UnityEngine.Random.Range(2, 5));
                    // When RandomForEvent returns true, the plain result dialog below is skipped.
                    // If the first-time check failed, random stays false, so the plain dialog
                    // always appears then.
                    random = EventTimeline.Instance().RandomForEvent("Gym");
                }
                if(!random)
                {
                    GameObject cusDialog = GameObject.Instantiate(GameCanvas.Instance().CustomDialogTapDestroy, GameCanvas.Instance().DialogContainer);
                    // The random integer is divided by 100f to give a fill fraction, so a roll of
                    // 37 fills the slider image to 0.37.
                    float t = Utility.Random.GetRandom(100) / 100f;
                    Transform dialog = cusDialog.transform.Find("Dialog");
                    // The slider is parented directly to the Dialog transform, not to Content, so
                    // it sits outside the text content area.
                    GameObject slider = GameObject.Instantiate(GameCanvas.Instance().EasySlider, dialog);
                    dialog.Find("Header").GetComponent<Text>().text = "锻炼";
                    dialog.Find("Title").GetComponent<Text>().text = Localization.L.GetString("健身房");
                    Transform parent = dialog.Find("Content");
                    var context = GameObject.Instantiate(GameCanvas.Instance().Text, parent);
                    context.text = Utility.Text.Format(Localization.L.GetString("你去了健身房"));
                    slider.transform.Find("Frame/Image").GetComponent<Image>().fillAmount = t;
                    slider.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("健身");
                    Dialog.Instance().AddLast(cusDialog, AnimType.Scale);

                }

                // The history entry is written on every paid visit, whether or not a timeline
                // event fired, but never on the not-enough-money branch.
                HistoryRecord.Instance().Append(Localization.L.GetString("我去健身房锻炼了身体"));
            }
        }

        /// <summary>
        /// Used by the cancel buttons so that cancelling removes the chooser without charging money
        /// or writing history.
        /// </summary>
        private void DestroyCus(GameObject cus)
        {
            Destroy(cus);
        }

        /// <summary>
        /// The library has no fee, so unlike the gym this chooser shows no cost line and GoToLib
        /// has no money branch.
        /// </summary>
        public void GoToLibrary()
        {
            GameObject cusDiag = GameObject.Instantiate(GameCanvas.Instance().CustomDialog, GameCanvas.Instance().DialogContainer);
            Transform dialog = cusDiag.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = Localization.L.GetString("学习");
            dialog.Find("Title").GetComponent<Text>().text = Localization.L.GetString("图书馆");
            Transform parent = dialog.Find("Content");
            var description = GameObject.Instantiate(GameCanvas.Instance().Text, parent);
            description.text = Localization.L.GetString("去图书馆看书学习");


            Transform container = dialog.Find("OptionContainer");
            Button goLib = GameObject.Instantiate(GameCanvas.Instance().Option, container);
            goLib.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("去图书馆");
            goLib.onClick.AddListener(() =>
            {
                GoToLib(cusDiag);
                });
            Button notGo = GameObject.Instantiate(GameCanvas.Instance().Option, container);
            notGo.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("我再想想");
            notGo.onClick.AddListener(() =>
            {
                DestroyCus(cusDiag);
            });
            Dialog.Instance().AddLast(cusDiag, AnimType.Scale);
        }

        /// <summary>
        /// With no fee, every call reaches the stat and history steps. The result dialog is the
        /// only part that depends on the event roll.
        /// </summary>
        public void GoToLib(GameObject cus)
        {
            Destroy(cus);
            HideAllPanel();
            bool random = false;
            // IQ rises by 2 to 4 only when IsFirstDoSomething returns true for "GoToLib"; the
            // event roll under the "Library" key is tied to the same condition.
            if (UserInfo.Instance.YearData.IsFirstDoSomething("GoToLib"))
            {
                UserInfo.Instance.UpdateIQ(UnityEngine.Random.Range(2, 5));
                random = EventTimeline.Instance().RandomForEvent("Library");
            }
            if (!random)
            {
                GameObject cusDialog = GameObject.Instantiate(GameCanvas.Instance().CustomDialogTapDestroy, GameCanvas.Instance().DialogContainer);
                Transform dialog = cusDialog.transform.Find("Dialog");
                dialog.Find("Header").GetComponent<Text>().text = "学习";
                dialog.Find("Title").GetComponent<Text>().text = Localization.L.GetString("图书馆");
                Transform parent = dialog.Find("Content");
                var context = GameObject.Instantiate(GameCanvas.Instance().Text, parent);
                context.text = Localization.L.GetString("你去了图书馆");
                Dialog.Instance().AddLast(cusDialog, AnimType.Scale);
            }

            // Appended unconditionally, so each library visit adds a history line even when a
            // timeline event replaced the result dialog.
            HistoryRecord.Instance().Append(Localization.L.GetString("我去图书馆学到了新的知识"));
        }

        /// <summary>
        /// 冥想
        /// </summary>
        public void Meditation()
        {
            GameObject cusDiag = GameObject.Instantiate(GameCanvas.Instance().CustomDialog, GameCanvas.Instance().DialogContainer);
            Transform dialog = cusDiag.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = Localization.L.GetString("锻炼");
            dialog.Find("Title").GetComponent<Text>().text = Localization.L.GetString("瑜伽馆");
            Transform parent = dialog.Find("Content");
            var description = GameObject.Instantiate(GameCanvas.Instance().Text, parent);
       
            description.text = Localization.L.GetString("今天瑜伽馆锻炼身体");

            var moneyCost = GameObject.Instantiate(GameCanvas.Instance().Text, parent);
            // The fee shown here is fixed text, while GoToMeditation checks and deducts 100
            // separately, so the two must be changed together.
            moneyCost.text = Localization.L.GetString("花费：¥100");


            Transform container = dialog.Find("OptionContainer");
            Button doYoga = GameObject.Instantiate(GameCanvas.Instance().Option, container);
            doYoga.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("练习瑜伽");
            doYoga.onClick.AddListener(() =>
            {
                GoToMeditation(cusDiag);


            });
            Button notGo = GameObject.Instantiate(GameCanvas.Instance().Option, container);
            notGo.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("我再想想");
            notGo.onClick.AddListener(() =>
            {
                DestroyCus(cusDiag);
            });
            Dialog.Instance().AddLast(cusDiag, AnimType.Scale);
        }

        /// <summary>
        /// Follows the same order as GoToGym: remove the chooser, hide the panels, check the 100
        /// fee with a strict less-than, then deduct it, roll the stats and the event, and record
        /// history.
        /// </summary>
        public void GoToMeditation(GameObject cus)
        {
            Destroy(cus);
            HideAllPanel();
            if (UserInfo.Instance.Money < 100)
            {
                GameObject cusDiag2 = GameObject.Instantiate(GameCanvas.Instance().CustomDialogTapDestroy, GameCanvas.Instance().DialogContainer);
                Transform dialog2 = cusDiag2.transform.Find("Dialog");
                dialog2.Find("Header").GetComponent<Text>().text = Localization.L.GetString("瑜伽");
                dialog2.Find("Title").GetComponent<Text>().text = Localization.L.GetString("钱不够");
                Transform parent2 = dialog2.Find("Content");
                var notice = GameObject.Instantiate(GameCanvas.Instance().Text, parent2);
                notice.text = Localization.L.GetString("你所拥有的钱不足以支付费用");
                Dialog.Instance().AddLast(cusDiag2, AnimType.Scale);
            }
            else
            {
                UserInfo.Instance.UpdateMoney(-100);
                bool random = false;
                // Only health changes here (2 to 4), and both the gain and the "YogaGym" event
                // roll depend on the "GoToYogaGym" first-time key.
                if (UserInfo.Instance.YearData.IsFirstDoSomething("GoToYogaGym"))
                {
                    UserInfo.Instance.UpdateHealth(UnityEngine.Random.Range(2, 5));
                    random = EventTimeline.Instance().RandomForEvent("YogaGym");
                }
                if (!random)
                {
                    GameObject cusDialog = GameObject.Instantiate(GameCanvas.Instance().CustomDialogTapDestroy, GameCanvas.Instance().DialogContainer);
                    Transform dialog = cusDialog.transform.Find("Dialog");
                    dialog.Find("Header").GetComponent<Text>().text = Localization.L.GetString("瑜伽");
                    dialog.Find("Title").GetComponent<Text>().text = Localization.L.GetString("健身");
                    Transform parent = dialog.Find("Content");
                    var context = GameObject.Instantiate(GameCanvas.Instance().Text, parent);
                    context.text = Localization.L.GetString("你练习了瑜伽");
                    Dialog.Instance().AddLast(cusDialog, AnimType.Scale);
                }

                // Written on every paid session, whatever the event roll returned.
                HistoryRecord.Instance().Append(Localization.L.GetString("我练习了瑜伽，精神更加放松了"));
            }
        }

        public void GoToMovie()
        {
            // The film title is picked by indexing Movies with
            // Utility.Random.GetRandom(movies.Count), so that call must return a value below Count
            // for the lookup to stay in range.
            List<string> movies = Database.Instance.GetDatabase<TextDatabase>().Movies;
            Dialog.Instance().ShowConfirmDialog(Localization.L.GetString("电影院"), Utility.Text.Format(Localization.L.GetString("最近有部叫{0}的电影正在热映，要不要去看看呢"), movies[Utility.Random.GetRandom(movies.Count)]),
                () =>
                {
                    // Everything in this lambda runs only once ShowConfirmDialog invokes it;
                    // declining goes through the null callbacks and changes nothing.
                    GameObject cusDiag = GameObject.Instantiate(GameCanvas.Instance().CustomDialogTapDestroy, GameCanvas.Instance().DialogContainer);
                    Transform dialog = cusDiag.transform.Find("Dialog");
                    dialog.Find("Header").GetComponent<Text>().text = "娱乐";
                    dialog.Find("Title").GetComponent<Text>().text = Localization.L.GetString("电影院");
                    Transform parent = dialog.Find("Content");
                    var text = GameObject.Instantiate(GameCanvas.Instance().Text, parent);
                    // Reward-video readiness decides the outcome: if no video is ready, only the
                    // missed-ticket text is shown, with no happiness change.
                    if (Advertisement.Instance.IsRewardVideoReady())
                    {
                        // ShowRewardVideo is called before the happiness update and the text are
                        // set, so both are applied right after the call, without waiting for any
                        // result from the video.
                        Advertisement.Instance.ShowRewardVideo();
                        // Happiness rises by 15 to 29 only when IsFirstDoSomething returns true
                        // for "WatchMovie"; no money is charged on either branch.
                        if (UserInfo.Instance.YearData.IsFirstDoSomething("WatchMovie"))
                        {
                            UserInfo.Instance.UpdateHappiness(UnityEngine.Random.Range(15, 30));
                        }

                        text.text = Localization.L.GetString("电影真好看啊");
                    }
                    else
                    {
                        text.text = Localization.L.GetString("啊，没买到电影票，真可惜");
                    }
                    Dialog.Instance().AddLast(cusDiag, AnimType.Scale);
                }, null, Localization.L.GetString("去看看"), "我再想想", null);
        }
    }
}
