/*
 * Builds love dialogs from the CustomDialog prefab and fills them with option buttons that apply a
 * choice and then destroy the dialog. ShowDateDialog and ShowHookUpDialog both go through
 * ShowDialog, which queues the finished dialog with Dialog.AddLast. NewDialog and AddOption are
 * also used by EventTimeline for event dialogs, which it queues itself. Each choice updates
 * UserInfo and appends a line to HistoryRecord.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    /// <summary>
    /// Dating and hook-up offers; a new lover ends the relationship with the former one. Counters: a date accepted counts a lover and a sweetheart (Lovers, Sweeters);
    /// a hook-up counts a sweetheart and a hook-up (Sweeters, HookTimes).
    /// </summary>
    public class LovePanel : Panel
    {
        public void ShowDateDialog(Person person, string title, string content, PayCourtTo court)
        {
            bool active = court == PayCourtTo.Active;
            ShowDialog(person, title, content, active ? "表白" : "接受", active ? "算了" : "拒绝", () =>
            {
                UserInfo info = Singleton<UserInfo>.Instance;
                // The break-up must come before Lover is overwritten, because the former partner
                // is looked up by the old Lover id.
                if (new Condition(info.Me).HasLover())
                {
                    MonoSingleton<GameCanvas>.Instance().RelationshipPanel
                        .BreakUp(Singleton<PersonCollection>.Instance.FindPerson(info.Me.Lover));
                }

                info.Me.Lover = person.InstanceID;
                person.Appellation = person.Gender == Gender.Female ? "女朋友" : "男朋友";
                // Random.Range with ints excludes 201, so the partner's money is a multiple of
                // 1000 from 10,000 to 200,000.
                person.Money = UnityEngine.Random.Range(10, 201) * 1000;
                info.Lovers++;
                info.Sweeters++;
                MonoSingleton<HistoryRecord>.Instance()
                    .Append(Utility.Text.Format(Localization.L.GetString("我和{0}在一起了"), person.Name));
            }, () => MonoSingleton<HistoryRecord>.Instance()
                .Append(Utility.Text.Format(Localization.L.GetString("我拒绝了{0}"), person.Name)));
        }

        /// <summary>约 leads to the go result and 不约 to the notMyType one: Accept spends the night, Refuse passes.</summary>
        public void ShowHookUpDialog(Person person, string title, string content, Result go, Result notMyType)
        {
            // Both buttons route through this one outcome; for example, with go and notMyType both
            // Accept, either answer counts a hook-up and a sweetheart.
            void Outcome(Result result)
            {
                if (result == Result.Refuse)
                {
                    MonoSingleton<HistoryRecord>.Instance()
                        .Append(Utility.Text.Format(Localization.L.GetString("我没有和{0}约"), person.Name));
                    return;
                }

                Singleton<UserInfo>.Instance.HookTimes++;
                Singleton<UserInfo>.Instance.Sweeters++;
                MonoSingleton<HistoryRecord>.Instance()
                    .Append(Utility.Text.Format(Localization.L.GetString("我和{0}度过了一夜"), person.Name));
            }

            ShowDialog(person, title, content, "约", "不约", () => Outcome(go), () => Outcome(notMyType));
        }

        private void ShowDialog(Person person, string title, string content, string yes, string no, Action accept,
            Action decline)
        {
            GameObject customDialog = NewDialog(Localization.L.GetString("爱情"), title, content,
                Utility.Text.Format(Localization.L.GetString("{0}，{1}岁"), person.Name, person.Age));
            Transform container = customDialog.transform.Find("Dialog/OptionContainer");
            // Each button runs its choice first and then destroys the whole dialog.
            AddOption(container, yes, () =>
            {
                accept();
                Destroy(customDialog);
            });
            AddOption(container, no, () =>
            {
                decline();
                Destroy(customDialog);
            });
            MonoSingleton<Dialog>.Instance().AddLast(customDialog);
        }

        /// <summary>A CustomDialog copy (not queued yet) with its header, title and content lines.</summary>
        internal static GameObject NewDialog(string header, string title, params string[] lines)
        {
            GameCanvas canvas = MonoSingleton<GameCanvas>.Instance();
            // The copy is parented to DialogContainer, and the prefab must contain Dialog/Header,
            // Dialog/Title and Dialog/Content, or Find returns null and the text assignments
            // throw.
            GameObject customDialog = Instantiate(canvas.CustomDialog, canvas.DialogContainer);
            Transform dialog = customDialog.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = header;
            dialog.Find("Title").GetComponent<Text>().text = title;
            foreach (string line in lines)
            {
                // Each line becomes its own Text copy under Content, in order; with no lines,
                // Content stays empty.
                Instantiate(canvas.Text, dialog.Find("Content")).text = line;
            }

            return customDialog;
        }

        internal static void AddOption(Transform container, string label, UnityEngine.Events.UnityAction action)
        {
            Button button = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, container);
            // Labels are localized here, so callers pass keys; EventTimeline's raw option texts
            // and ShowDialog's button words are both translated at this one point.
            button.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString(label);
            button.onClick.AddListener(action);
        }
    }
}
