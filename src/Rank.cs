/*
 * Fetches four leaderboards over HTTP and shows a departed character's tomb record when a row is
 * tapped. Each public Get…Rank method checks UserInfo.isCanSeeRank, then either restarts the
 * matching coroutine or shows a notice dialog. Each coroutine empties its list, shows the shared
 * loading indicator, waits for the download, parses the JSON with LitJson and clones one row per
 * entry, tinting the local player's row. A row's click calls ShowTombinfo, whose coroutine posts
 * the name, fills the death panel and wires its history button to ShowHistory. ShowPanel and
 * HidePanel animate this component's own panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;


namespace MyLife
{
    /// <summary>
    /// Scene singleton reached through MonoSingleton&lt;Rank&gt;.Instance(). The four boards share
    /// one set of running coroutines, because each fetch calls StopAllCoroutines first, and they
    /// share one loading indicator.
    /// </summary>
    public class Rank : MonoSingleton<Rank>
    {
        /// <summary>
        /// Each board has a row template and a content container that its clones are parented to.
        /// Each template and container pair is read only by the coroutine for its own board.
        /// </summary>
        public GameObject AgeRankPre;
        /// <summary>
        /// Tomb and HistoryRecord children of this object are written by ShowInfo and ShowHistory.
        /// The panel is made visible through GameCanvas's DeathPanel, not through this field.
        /// </summary>
        public GameObject DeathPanel;
        public GameObject AgeContent;
        public GameObject WorthRankPre;
        public GameObject WorthContent;
        public GameObject SweetersRankPre;
        public GameObject SweetersContent;
        public GameObject HookTimeRankPre;
        public GameObject HookTimeContent;
        /// <summary>
        /// Loading indicator shared by all four fetches. If a fetch is stopped while it waits, the
        /// indicator stays on until the fetch that replaced it finishes or fails.
        /// </summary>
        public GameObject LoadGameObject;
        void Start()
        {
        }
        void Update()
        {
        }

        /// <summary>
        /// Shown in place of a leaderboard when the player may not see rankings. It clones the
        /// tap-to-dismiss dialog into the dialog container, sets the localized header and title,
        /// adds one text element under Content for the message and queues the dialog with a scale
        /// animation.
        /// </summary>
        public void CanNotSeeRank()
        {
            var dialog = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy, MonoSingleton<GameCanvas>.Instance().DialogContainer);
            var dialogPanel = dialog.transform.Find("Dialog");
            dialogPanel.Find("Header").GetComponent<Text>().text = Localization.L.GetString("排行榜");
            dialogPanel.Find("Title").GetComponent<Text>().text = Localization.L.GetString("抱歉");
            var content = dialogPanel.Find("Content");
            var scrollText = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, content);
            scrollText.text = Localization.L.GetString("当前版本无法获取排行榜数据，请更新后查看，谢谢");
            MonoSingleton<Dialog>.Instance().AddLast(dialog, AnimType.Scale);
        }

        /// <summary>
        /// Entry point for the worth board. The permission check runs before anything is cleared,
        /// so a refused request leaves the current rows on screen.
        /// </summary>
        public void GetWorthRank()
        {

            if (Singleton<UserInfo>.Instance.isCanSeeRank)
            {
                // A fetch still waiting is stopped, so a second tap does not add its rows twice.
                StopAllCoroutines();
                StartCoroutine(GetWorth());
            }
            else
            {
                CanNotSeeRank();
            }
        }
        /// <summary>
        /// Rebuilds the worth list. Old rows are removed before the request is sent, so a request
        /// error or a null parse leaves the list empty rather than stale.
        /// </summary>
        IEnumerator GetWorth()
        {
            // Destroy only takes effect at the end of the frame, so childCount and the child
            // indexes stay stable while this loop runs. Clones from earlier fetches have "Clone"
            // in their name and are destroyed. Any other child, such as a template row kept in the
            // container, is only hidden.
            for (int i = 0; i < WorthContent.transform.childCount; i++)
            {
                GameObject row = WorthContent.transform.GetChild(i).gameObject;
                if (row.name.Contains("Clone"))
                {
                    Destroy(row);
                }
                else
                {

                    row.SetActive(false);
                }

            }
            string url = "http://rank.example:4399/GetWorthRank";
            // A WWW built from only a URL sends a GET. Yielding it resumes this coroutine once the
            // download ends or fails.
            WWW www = new WWW(url);
            // The loading indicator is hidden once the response or the request error arrives.
            LoadGameObject.SetActive(true);
            yield return www;
            // On a request error the indicator is cleared and the coroutine ends with the list
            // empty.
            if (www.error != null)
            {
                Debug.Log("error is :" + www.error);
                LoadGameObject.SetActive(false);
            }
            else
            {
                if (www.isDone)
                {
                    LoadGameObject.SetActive(false);
                    // LitJson maps the body onto SCWorthRankInfo. The Name, Worth and ID arrays
                    // are read at the same index, and the loop bound is Name.Length, so the other
                    // two arrays must be at least as long.
                    SCWorthRankInfo recordsRet = JsonMapper.ToObject(www.text, typeof(SCWorthRankInfo)) as SCWorthRankInfo;
                    if (recordsRet == null)
                    {
                        Debug.Log("dddddddd");
                    }
                    else
                    {
                        for (int i = 0; i < recordsRet.Name.Length; i++)
                        {
                            // The clone is switched on explicitly, so a hidden template still
                            // yields visible rows.
                            var info = Instantiate(WorthRankPre.gameObject, WorthContent.transform);
                            info.SetActive(true);
                            // Position in the response is the displayed rank. Index 0 shows "1"
                            // and index 4 shows "5", so the server's order is the ranking shown.
                            info.transform.Find("Rank").GetComponent<Text>().text = (i + 1).ToString();
                            info.transform.Find("Name").GetComponent<Text>().text = recordsRet.Name[i];
                            // The row's Age label is reused for worth. The string is parsed as a
                            // long and passed to FormatNumber after a ¥ sign, so a value that is
                            // not a number throws and the remaining rows are not built.
                            info.transform.Find("Age").GetComponent<Text>().text ="¥"+Utility.Text.FormatNumber(long.Parse(recordsRet.Worth[i]));

                            // The player's own entry is found by comparing the string form of
                            // PlayerId with the row ID and is tinted cyan. Every other row is set
                            // to white.
                            if (Singleton<PlayerGuid>.Instance.PlayerId.ToString() == recordsRet.ID[i])
                            {
                                info.GetComponent<Image>().color = new Color32(107, 250, 249, 255);
                            }
                            else
                            {
                                info.GetComponent<Image>().color = new Color32(255, 255, 255, 255);

                            }
                            // The name is copied into a local declared inside the loop, so each
                            // click handler captures its own name. A handler that captured i would
                            // read the value i has after the loop ends.
                            string name = recordsRet.Name[i];

                            info.GetComponent<Button>().onClick.AddListener(
                                delegate ()
                                {
                                    ShowTombinfo(name);
                                }
                                );

                        }

                    }
                }
            }
        }
        /// <summary>
        /// Entry point for the age board, with the same permission gate and restart as
        /// GetWorthRank.
        /// </summary>
        public void GetAgeRank()
        {
            if (Singleton<UserInfo>.Instance.isCanSeeRank)
            {
                // StopAllCoroutines also ends a ShowInfo coroutine that is still waiting for its
                // tomb record, because every coroutine here runs on this component.
                StopAllCoroutines();
                StartCoroutine(GetAge());
            }
            else
            {
                CanNotSeeRank();
            }

        }

        /// <summary>
        /// Rebuilds the age list in the same way as GetWorth, against the age endpoint.
        /// </summary>
        IEnumerator GetAge()
        {
            for (int i = 0; i < AgeContent.transform.childCount; i++)
            {
                GameObject row = AgeContent.transform.GetChild(i).gameObject;
                if (row.name.Contains("Clone"))
                {
                    Destroy(row);
                }
                else
                {

                    row.SetActive(false);
                }

            }
            string url = "http://rank.example:4399/GetAgeRank";
            WWW www = new WWW(url);
            LoadGameObject.SetActive(true);
            yield return www;
            if (www.error != null)
            {
                Debug.Log("error is :" + www.error);
                LoadGameObject.SetActive(false);
            }
            else
            {
                if (www.isDone)
                {
                    LoadGameObject.SetActive(false);
                    // Name, DeadAge and ID are read in parallel up to Name.Length.
                    SCAgeRankInfo recordsRet = JsonMapper.ToObject(www.text, typeof(SCAgeRankInfo)) as SCAgeRankInfo;
                    if (recordsRet == null)
                    {
                        Debug.Log("dddddddd");
                    }
                    else
                    {
                        for (int i = 0; i < recordsRet.Name.Length; i++)
                        {
                            var info = Instantiate(AgeRankPre.gameObject, AgeContent.transform);
                            info.SetActive(true);
                            info.transform.Find("Rank").GetComponent<Text>().text = (i + 1).ToString();
                            info.transform.Find("Name").GetComponent<Text>().text = recordsRet.Name[i];
                            // DeadAge is shown exactly as received and is not parsed as a number.
                            info.transform.Find("Age").GetComponent<Text>().text = recordsRet.DeadAge[i];

                            if (Singleton<PlayerGuid>.Instance.PlayerId.ToString() == recordsRet.ID[i])
                            {
                                info.GetComponent<Image>().color = new Color32(107, 250, 249, 255);
                            }
                            else
                            {
                                info.GetComponent<Image>().color = new Color32(255, 255, 255, 255);

                            }
                            string name = recordsRet.Name[i];

                            info.GetComponent<Button>().onClick.AddListener(
                                delegate ()
                                {
                                    ShowTombinfo(name);
                                }
                                );

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Entry point for the Sweeters board, gated and restarted like the other boards.
        /// </summary>
        public void GetSweetersRank()
        {
            if (Singleton<UserInfo>.Instance.isCanSeeRank)
            {
                StopAllCoroutines();
                StartCoroutine(GetSweeters());
            }
            else
            {
                CanNotSeeRank();
            }

        }
        /// <summary>
        /// Rebuilds the Sweeters list in the same way as GetWorth.
        /// </summary>
        IEnumerator GetSweeters()
        {
            for (int i = 0; i < SweetersContent.transform.childCount; i++)
            {
                GameObject row = SweetersContent.transform.GetChild(i).gameObject;
                if (row.name.Contains("Clone"))
                {
                    Destroy(row);
                }
                else
                {

                    row.SetActive(false);
                }

            }
            string url = "http://rank.example:4399/GetSweeters";
            WWW www = new WWW(url);
            LoadGameObject.SetActive(true);
            yield return www;
            if (www.error != null)
            {
                Debug.Log("error is :" + www.error);
                LoadGameObject.SetActive(false);
            }
            else
            {
                if (www.isDone)
                {
                    LoadGameObject.SetActive(false);
                    SCSweetersRankInfo recordsRet = JsonMapper.ToObject(www.text, typeof(SCSweetersRankInfo)) as SCSweetersRankInfo;
                    if (recordsRet == null)
                    {
                        Debug.Log("dddddddd");
                    }
                    else
                    {
                        for (int i = 0; i < recordsRet.Name.Length; i++)
                        {
                            var info = Instantiate(SweetersRankPre.gameObject, SweetersContent.transform);
                            info.SetActive(true);
                            info.transform.Find("Rank").GetComponent<Text>().text = (i + 1).ToString();
                            info.transform.Find("Name").GetComponent<Text>().text = recordsRet.Name[i];
                            // The Sweeters value goes into the row's Age label unchanged.
                            info.transform.Find("Age").GetComponent<Text>().text = recordsRet.Sweeters[i];

                            if (Singleton<PlayerGuid>.Instance.PlayerId.ToString() == recordsRet.ID[i])
                            {
                                info.GetComponent<Image>().color = new Color32(107, 250, 249, 255);
                            }
                            else
                            {
                                info.GetComponent<Image>().color = new Color32(255, 255, 255, 255);

                            }
                            string name = recordsRet.Name[i];

                            info.GetComponent<Button>().onClick.AddListener(
                                delegate ()
                                {
                                    ShowTombinfo(name);
                                }
                                );

                        }

                    }
                }
            }
        }
        /// <summary>
        /// Entry point for the HookTime board, gated and restarted like the other boards.
        /// </summary>
        public void GetHookTimeRank()
        {
            if (Singleton<UserInfo>.Instance.isCanSeeRank)
            {

                StopAllCoroutines();
                StartCoroutine(GetHookTime());
            }
            else
            {
                CanNotSeeRank();
            }

        }
        /// <summary>
        /// Rebuilds the HookTime list in the same way as GetWorth.
        /// </summary>
        IEnumerator GetHookTime()
        {
            for (int i = 0; i < HookTimeContent.transform.childCount; i++)
            {
                GameObject row = HookTimeContent.transform.GetChild(i).gameObject;
                if (row.name.Contains("Clone"))
                {
                    Destroy(row);
                }
                else
                {

                    row.SetActive(false);
                }

            }
            string url = "http://rank.example:4399/GetHookTime";
            WWW www = new WWW(url);
            LoadGameObject.SetActive(true);

            yield return www;
            if (www.error != null)
            {
                Debug.Log("error is :" + www.error);
                LoadGameObject.SetActive(false);
            }
            else
            {
                if (www.isDone)
                {
                    LoadGameObject.SetActive(false);
                    SCHookRankInfo recordsRet = JsonMapper.ToObject(www.text, typeof(SCHookRankInfo)) as SCHookRankInfo;
                    if (recordsRet == null)
                    {
                        Debug.Log("dddddddd");
                    }
                    else
                    {
                        for (int i = 0; i < recordsRet.Name.Length; i++)
                        {
                            var info = Instantiate(HookTimeRankPre.gameObject, HookTimeContent.transform);
                            info.SetActive(true);
                            info.transform.Find("Rank").GetComponent<Text>().text = (i + 1).ToString();
                            info.transform.Find("Name").GetComponent<Text>().text = recordsRet.Name[i];
                            // The HookTime value goes into the row's Age label unchanged.
                            info.transform.Find("Age").GetComponent<Text>().text = recordsRet.HookTime[i];

                            if (Singleton<PlayerGuid>.Instance.PlayerId.ToString() == recordsRet.ID[i])
                            {
                                info.GetComponent<Image>().color = new Color32(107, 250, 249, 255);
                            }
                            else
                            {
                                info.GetComponent<Image>().color = new Color32(255, 255, 255, 255);

                            }
                            string name = recordsRet.Name[i];

                            info.GetComponent<Button>().onClick.AddListener(
                                delegate ()
                                {
                                    ShowTombinfo(name);
                                }
                                );

                        }

                    }
                }
            }
        }


        /// <summary>
        /// Fetches one tomb record by name and fills the death panel with it. Only a request error
        /// ends the coroutine before the panel is filled.
        /// </summary>
        IEnumerator ShowInfo(string savename)
        {
            WWWForm wwwF = new WWWForm();
            wwwF.AddField("Name", savename);
            // Passing a WWWForm makes this request a POST, with the name sent as the form field
            // Name.
            WWW www = new WWW("http://rank.example:4399/GetInfo", wwwF);
            yield return www;
            if (www.error != null)
            {
                Debug.Log("error:" + www.error);
                yield break;
            }
            else
            {
                if (www.isDone)
                {

                }
                else
                {
                    Debug.Log("未发送完成");
                }
            }
            // The parsed record is copied field by field into a new AllInfo, and only that copy is
            // read below.
            AllInfo recordsRet = JsonMapper.ToObject(www.text, typeof(AllInfo)) as AllInfo;
            AllInfo info = new AllInfo();

            info.DeadImageId = recordsRet.DeadImageId;
            info.Name = recordsRet.Name;
            info.ID = recordsRet.ID;
            info.DeadAge = recordsRet.DeadAge;
            info.DeadTime = recordsRet.DeadTime;
            info.Worth = recordsRet.Worth;
            info.Cancer = recordsRet.Cancer;
            info.Education = recordsRet.Education;
            info.Residence = recordsRet.Residence;
            info.Lovers = recordsRet.Lovers;
            info.Childrens = recordsRet.Childrens;
            info.GrandChildrens = recordsRet.GrandChildrens;
            info.Prisons = recordsRet.Prisons;
            info.HappinessAmount = recordsRet.HappinessAmount;
            info.KarmaAmount = recordsRet.KarmaAmount;
            info.Family = recordsRet.Family;
            info.Evaliate = recordsRet.Evaliate;
            info.Sweeters = recordsRet.Sweeters;
            info.HookTime = recordsRet.HookTime;

            info.SaveName = recordsRet.SaveName;
            info.HistoryRecord = recordsRet.HistoryRecord;
            // HistoryRecord holds all life events in one string with '?' between them. For
            // example, "a?b?c" becomes three list entries, in order.
            List<string> history = new List<string>(info.HistoryRecord.Split('?'));

            // The panel is opened first and its history sub-panel hidden, so a history list left
            // open from an earlier tomb does not cover the new record.
            MonoSingleton<GameCanvas>.Instance().DeathPanel.ShowPanel();
            this.DeathPanel.transform.Find("HistoryRecord").gameObject.SetActive(false);
            // DeadImageId is parsed to an int avatar index. The ?. operator gives a null sprite
            // when the AvatarDatabase lookup returns null.
            this.DeathPanel.transform.Find("Tomb/Image").GetComponent<Image>().sprite = Singleton<Database>.Instance.GetDatabase<AvatarDatabase>()?.GetSprite(int.Parse(info.DeadImageId));
            this.DeathPanel.transform.Find("Tomb/NameText").GetComponent<Text>().text = info.Name;
            // Format puts the age string into the {0} slot of the localized template.
            this.DeathPanel.transform.Find("Tomb/AgeText").GetComponent<Text>().text = Utility.Text.Format(Localization.L.GetString("年龄：{0}岁"), info.DeadAge);
            this.DeathPanel.transform.Find("Tomb/DiedYearText").GetComponent<Text>().text = info.DeadTime;
            // Worth is parsed as a long before formatting, as on the worth board.
            this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/WorthText").GetComponent<Text>().text = Utility.Text.FormatNumber(Localization.L.GetString("财产：¥{0}"), long.Parse(info.Worth));
            this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/ResidenceText").GetComponent<Text>().text = Localization.L.GetString("户籍：")+info.Residence;
            this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/CancerText").GetComponent<Text>().text = Localization.L.GetString("职业：") + info.Cancer;
            this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/EducationText").GetComponent<Text>().text = Localization.L.GetString("教育水平：") + info.Education;
            this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/LoverText").GetComponent<Text>().text = Localization.L.GetString("爱人数：") + info.Lovers;
            this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/ChildrensText").GetComponent<Text>().text =Localization.L.GetString("子女数：") + info.Childrens;
            this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/GrandChildrensText").GetComponent<Text>().text = Localization.L.GetString("孙儿数：") + info.GrandChildrens;
            // A sentence count of zero hides the prison line; any other count shows it again.
            this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/PrisonText").gameObject.SetActive(int.Parse(info.Prisons) != 0);
            if (int.Parse(info.Prisons) != 0)
            {
                this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/PrisonText").GetComponent<Text>().text = Utility.Text.Format(Localization.L.GetString("曾获刑期：{0}年"), info.Prisons);
            }
             
            // HappinessAmount and KarmaAmount are converted to float and used directly as the bar
            // fill fraction, where 1 is a full bar.
            this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/Happiness/Frame/Image").GetComponent<Image>().fillAmount =Convert.ToSingle(info.HappinessAmount);
            this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/Karma/Frame/Image").GetComponent<Image>().fillAmount = Convert.ToSingle(info.KarmaAmount);
            this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/FamilyText").GetComponent<Text>().text = info.Family;
            this.DeathPanel.transform.Find("Tomb/Scroll View/Viewport/Content/EvaluateText").GetComponent<Text>().text = info.Evaliate;
            this.DeathPanel.transform.Find("Tomb/HistoryButton").gameObject.SetActive(true);
            // The handler captures the history list built above, so pressing the button shows this
            // record's events.
            this.DeathPanel.transform.Find("Tomb/HistoryButton").GetComponent<Button>().onClick.AddListener(
                                delegate ()
                                {
                                    ShowHistory(history);
                                }
                                );
        }
        /// <summary>
        /// Called by each leaderboard row's click handler. ShowInfo runs as a coroutine on this
        /// component, so a later leaderboard fetch stops it too.
        /// </summary>
        public void ShowTombinfo(string savename)
        {
            StartCoroutine(ShowInfo(savename));
        }

        /// <summary>
        /// Rebuilds the history list from scratch from the given entries. Nothing happens if the
        /// death panel has no HistoryRecord child.
        /// </summary>
        public void ShowHistory(List<string> tombInfo)
        {
            var historyRecordPanel = this.DeathPanel.transform.Find("HistoryRecord");
            if (historyRecordPanel != null)
            {
                historyRecordPanel.gameObject.SetActive(true);
                var scroll = historyRecordPanel.transform.Find("Scroll View").GetComponent<ScrollRect>();
                // The Text template sits under the viewport, outside scroll.content, so the
                // clearing loop below does not destroy it.
                var prefab = scroll.viewport.Find("Text").GetComponent<Text>();
                // Old entries are only destroyed at the end of the frame, so calling Destroy here
                // does not disturb the iteration over the content's children.
                foreach (Transform child in scroll.content)
                {
                    Destroy(child.gameObject);
                }
                foreach (var data in tombInfo)
                {
                    // One text is cloned per entry, in list order. Each clone is switched on,
                    // because it copies the template's active state.
                    var text = Instantiate(prefab, scroll.content);
                    text.text = data;
                    text.gameObject.SetActive(true);
                }

            }
        }

        /// <summary>
        /// Opens this component's own panel by setting the tween's state and then toggling it.
        /// Platform feedback and the show-panel UI sound follow.
        /// </summary>
        public void ShowPanel()
        {
            EasyTween easyTween = GetComponent<EasyTween>();
            //设置为非打开状态
            easyTween.ChangeSetState(false);
            //防止正打开以后在进入当前面板动画不起作用
            easyTween.OpenCloseObjectAnimation();
            Platform.ShowPanelFeedback();
            MonoSingleton<AudioManager>.Instance().PlayUISound(AudioEnum.显示界面);
        }

        /// <summary>
        /// Mirror of ShowPanel. The state is set to open before the toggle, so the toggle closes
        /// the panel, and the hide feedback and hide sound follow.
        /// </summary>
        public void HidePanel()
        {
            EasyTween easyTween = GetComponent<EasyTween>();
            //设置为打开状态
            easyTween.ChangeSetState(true);
            //防止正打开以后在进入当前面板动画不起作用
            easyTween.OpenCloseObjectAnimation();
            Platform.HidePanelFeedback();
            MonoSingleton<AudioManager>.Instance().PlayUISound(AudioEnum.隐藏界面);
        }
    }
    /// <summary>
    /// Typed form of a tomb record, with ints, a long and floats where the AllInfo used in ShowInfo
    /// carries strings that are parsed at display time. It has both a single HistoryRecords string
    /// and a HistoryRecord list.
    /// </summary>
    public class TombInfo
    {
        public string SaveName;
        public string Name;
        public string ID;
        public int DeadAge;
        public string DeadTime;
        public long Worth;
        public string Residence;
        public string Cancer;
        public string Education;
        public int Lovers;
        public int Childrens;
        public int GrandChildrens;
        public int Prisons;
        public float HappinessAmount;
        public float KarmaAmount;
        public string Family;
        public string Evaliate;
        public int Sweeters;
        public int HookTime;
        public string HistoryRecords;
        public int DeadImageId;
        public List<string> HistoryRecord;
        /// <summary>
        /// The constructor creates the history list, so a new TombInfo starts with an empty list
        /// rather than null.
        /// </summary>
        public TombInfo()
        {
            HistoryRecord = new List<string>();
        }
    }
}
