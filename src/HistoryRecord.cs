/*
 * Builds the on-screen life history as a scrolling list of text rows, and saves every appended
 * string in UserInfo.Records so Start can rebuild the list later. Start first settles the life
 * state: it begins a new life or reopens the death panel from saved tomb data. It then replays the
 * saved records, hands the current character to EventTimeline, refreshes properties, reshuffles
 * the random sequence and initializes ads. The Append overloads and AppendTitle all pass through
 * Append(string), and AppendLine repeats its steps with text made only of newlines.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    public class HistoryRecord : MonoSingleton<HistoryRecord>
    {
        public ScrollRect RecordScrollRect;

        public Text HistoryRecordPrefab;

        private void Start()
        {
            // iPhoneX
            if (DeviceGeneration.IsiPhoneX)
            {
                // RectTransform.offsetMax is a struct copy, so it is changed locally and written
                // back; lowering y by 70 moves the panel's top edge down on iPhone X.
                var offsetMax = transform.GetComponent<RectTransform>().offsetMax;
                offsetMax.y -= 70;
                transform.GetComponent<RectTransform>().offsetMax = offsetMax;
            }
            

            if (UserInfo.HasInstance())
            {
                // For a dead character, a new life begins when TemInfo is empty or does not map to
                // a TombInfo; otherwise the death panel reopens with that tomb and false.
                if (Singleton<UserInfo>.Instance.Me.LifeStatus == LifeStatus.Death)
                {
                    if (string.IsNullOrEmpty(Singleton<UserInfo>.Instance.TemInfo))
                    {
                        Singleton<UserInfo>.Instance.NewLife();
                    }
                    else
                    {
                        Debug.Log("dddd" + Singleton<UserInfo>.Instance.TemInfo);
                        var obj = LitJson.JsonMapper.ToObject(Singleton<UserInfo>.Instance.TemInfo, typeof(TombInfo)) as TombInfo;
                        if (obj == null)
                        {
                            Singleton<UserInfo>.Instance.NewLife();
                        }
                        else
                        {
                            MonoSingleton<GameCanvas>.Instance().DeathPanel.ShowDiedPanel(obj, false);
                        }
                    }
                }

                // Each saved string gets its own prefab copy, added in stored order, and each copy
                // is activated explicitly.
                foreach (var info in Singleton<UserInfo>.Instance.Records)
                {
                    var text = Instantiate(HistoryRecordPrefab, RecordScrollRect.content);
                    text.text = info;
                    text.gameObject.SetActive(true);
                }
            }
            else
            {
                Singleton<UserInfo>.Instance.NewLife();
            }

            // These calls come after the life state is settled on every path, so EventTimeline
            // gets whichever Me is current after any NewLife call.
            MonoSingleton<EventTimeline>.Instance().SetMe(Singleton<UserInfo>.Instance.Me);
            Singleton<UserInfo>.Instance.UpdateAllProperty();
            Utility.RandomSequence.Random();
            Singleton<Advertisement>.Instance.Init();
        }

        public void ClearAllRecord()
        {
            // Only the UI rows are destroyed; UserInfo.Records is left unchanged, so its strings
            // would still be replayed by Start.
            foreach (Transform trans in RecordScrollRect.content)
            {
                Destroy(trans.gameObject);
            }
        }

        public void Append(string str)
        {
            // Saving before showing keeps Records and the visible rows in the same order.
            Singleton<UserInfo>.Instance.Records.Add(str);
            var text = Instantiate(HistoryRecordPrefab, RecordScrollRect.content);
            text.text = str;
            text.gameObject.SetActive(true);
        }

        public void Append(string format, params System.Object[] args)
        {
            var str = Utility.Text.Format(format, args);
            Append(str);
        }

        public void AppendTitle(string str)
        {
            // The bold and color rich-text tags are part of the string, so they are stored in
            // Records as well.
            str = Utility.Text.Format("<color=#125FC3><b>{0}</b></color>", str);
            Append(str);
        }

        public void AppendLine(int lineNum = 1)
        {
            string str = string.Empty;
            // The row holds lineNum - 1 newlines: the default of 1 gives an empty string, 3 gives
            // two newlines, and 0 or less also gives an empty string.
            for (int i = 0; i < lineNum - 1; i++)
            {
                str += "\n";
            }

            Singleton<UserInfo>.Instance.Records.Add(str);
            var text = Instantiate(HistoryRecordPrefab, RecordScrollRect.content);
            text.text = str;
            text.gameObject.SetActive(true);
        }

        public void ResetPosY()
        {
            // Setting the content's anchored y to 0 scrolls the list back to its anchored start.
            var pos = RecordScrollRect.content.anchoredPosition;
            pos.y = 0;
            RecordScrollRect.content.anchoredPosition = pos;
        }
    }
}
