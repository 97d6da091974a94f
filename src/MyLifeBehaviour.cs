/*
 * Settings, tomb list and restart handlers for the game's panels. SettingPanel finds its rows in
 * Awake, restores mute and log display in Start, and keeps AudioListener.pause and the saved mute
 * flag in step. Exiting saves before quitting. TombPanel lists saved tomb files by splitting their
 * names and opens the death panel for the chosen file. StartLifeCanvas starts a new life or
 * removes its own object.
 */
using System.Collections.Generic;
using System.IO;
using Share;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    public class SettingPanel : Panel
    {
        private ScrollRect m_ScrollRect;
        private Transform m_LogStatus;

        private Transform m_SoundMute;

        private bool m_IsStart = false;

        /// <summary>
        /// Rows are looked up here so that Start and OnEnable can rely on them.
        /// </summary>
        private void Awake()
        {
            base.Awake();

            m_ScrollRect = transform.Find("Scroll View").GetComponent<ScrollRect>();
            m_LogStatus = m_ScrollRect.content.transform.Find("LogEnable");
            m_SoundMute = m_ScrollRect.content.transform.Find("Sound");
        }

        private void Start()
        {
            m_LogStatus.Find("Icon").GetComponent<Image>().enabled = Debug.unityLogger.logEnabled;

            // Re-applies the saved mute at launch so the audio, icon and label match the stored
            // flag.
            if (Singleton<PlayerGuid>.Instance.IsMute)
            {
                Mute();
            }
        }

        private void OnEnable()
        {
            // On two market platforms the Share row is hidden.
            if (AppConfigure.Platform == ZenlelinMarkets.MarketsPlatform.Oppo || AppConfigure.Platform == ZenlelinMarkets.MarketsPlatform.Vivo)
            {
                m_ScrollRect.content.transform.Find("Share")?.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// The toggle reads the live AudioListener.pause state, not the saved flag.
        /// </summary>
        public void MuteToggle()
        {
            if (AudioListener.pause)
            {
                CancelMute();
            }
            else
            {
                Mute();
            }
        }

        public void Mute()
        {
            AudioListener.pause = true;
            // Copying pause into IsMute keeps the saved flag equal to the live state.
            Singleton<PlayerGuid>.Instance.IsMute = AudioListener.pause;
            m_SoundMute.Find("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Icon/静音");
            m_SoundMute.Find("Text").GetComponent<Text>().text = Localization.L.GetString("取消静音");
        }

        public void CancelMute()
        {
            AudioListener.pause = false;
            Singleton<PlayerGuid>.Instance.IsMute = AudioListener.pause;
            m_SoundMute.Find("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Icon/静音0");
            m_SoundMute.Find("Text").GetComponent<Text>().text = Localization.L.GetString("静音");
        }

        public void LogEnable()
        {
            AppConfigure.LogEnable();
            m_LogStatus.Find("Icon").GetComponent<Image>().enabled = Debug.unityLogger.logEnabled;
        }

        public void RemoveAds()
        {

        }

        public void ExitGame()
        {
            // Saving first keeps progress whichever exit path runs.
            GameCanvas.Instance().Save();
            // Only Standalone quits directly; every other platform hands the exit to the market
            // manager.
            switch (AppConfigure.Platform)
            {
                case ZenlelinMarkets.MarketsPlatform.Standalone:
                    Application.Quit();
                    break;
                default:
                    ZenlelinMarkets.ZenlelinMarketsManager.Instance.Exit();
                    break;
            }
        }

        public void StartNewLife()
        {
            Dialog.Instance().ShowConfirmDialog(Localization.L.GetString("开始新人生"), "确定要开始新人生吗？", () =>
            {
                // Runs only when the player confirms; the second button just closes the dialog.
                GameCanvas.Instance().BlinkCanvas.SetActive(true);
                Panel.HideAllPanel();
                EndMyLife.Instance().NewLifeStart();
            }, null, "确定", "我再想想", null);
        }

        public void ChangeLanguage()
        {
        }

        public void Share()
        {
            ShareManager.Instance.Share(global::Share.Platform.WEIXIN_CIRCLE);
        }
    }

    public class TombPanel : Panel
    {
        private ScrollRect m_ScrollRect;

        private Transform m_ItemPrefab;

        private List<FileInfo> m_TombFileInfos;

        private bool m_IsStart = false;

        private void Start()
        {
            m_TombFileInfos = new List<FileInfo>();
            m_ScrollRect = transform.Find("Scroll View").GetComponent<ScrollRect>();
            m_ItemPrefab = m_ScrollRect.viewport.Find("Tomb");
            m_IsStart = true;

            Init();
        }

        private void OnEnable()
        {
            Init();
        }

        public void Init()
        {
            // OnEnable runs before Start on the first activation, when the list and scroll view
            // are still unset, so that call is skipped here.
            if (!m_IsStart)
            {
                return;
            }
            m_TombFileInfos.Clear();
            m_TombFileInfos.AddRange(LocalSave.LoadAllTombFile());

            // Old rows are destroyed on each refresh; the template sits under the viewport, so it
            // is not among them.
            foreach (Transform child in m_ScrollRect.content)
            {
                Destroy(child.gameObject);
            }

            if (m_TombFileInfos != null)
            {
                foreach (FileInfo tombFileInfo in m_TombFileInfos)
                {
                    // Names are expected as three '&'-separated parts. For example, "X&72&Y.json"
                    // gives name X, age 72 with the age unit, and time Y. Any other shape is
                    // skipped.
                    string[] parts = tombFileInfo.Name.Split('&');
                    if (parts.Length != 3)
                    {
                        continue;
                    }
                    GameObject item = Instantiate(m_ItemPrefab.gameObject, m_ScrollRect.content);
                    item.transform.Find("Name").GetComponent<Text>().text = parts[0];
                    item.transform.Find("Age").GetComponent<Text>().text = parts[1] + Localization.L.GetString("岁");
                    item.transform.Find("Time").GetComponent<Text>().text = parts[2].Replace(".json", string.Empty);
                    // Each handler captures its own tombFileInfo, so a row opens the file it was
                    // built from.
                    item.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        ShowTombPanel(tombFileInfo.Name);
                    });
                    item.SetActive(true);
                }
            }
        }

        public void ShowTombPanel(string fileName)
        {
            // If the loaded object is not a TombInfo, the cast yields null and no panel opens.
            TombInfo tombInfo = LocalSave.LoadTombInfo(fileName) as TombInfo;
            if (tombInfo != null)
            {
                GameCanvas.Instance().DeathPanel.ShowDiedPanel(tombInfo, true);
            }
        }
    }

    public class StartLifeCanvas : MonoBehaviour
    {
        public void StartSecondLife()
        {
            EndMyLife.Instance().NewLifeStart();
            GameCanvas.Instance().BlinkCanvas.SetActive(true);
        }

        public void Destroy()
        {
            // The gameObject argument makes this call resolve to UnityEngine.Object.Destroy, not
            // to this parameterless method.
            Destroy(gameObject);
        }
    }
}
