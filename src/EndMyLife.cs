/*
 * Offers two player-facing steps: ending the current life through a confirmation dialog, and
 * starting a new one. EndLife builds the dialog from GameCanvas prefabs, fills its texts through
 * L.GetString, and hands it to the Dialog queue; only the confirm button kills the player.
 * NewLifeStart tears down the old life on the UserInfo singleton and builds the next one in a
 * fixed order.
 */
using System;
using Localization;
using MyLife;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace MyLife
{
    public class EndMyLife : MonoSingleton<EndMyLife>
    {
        void Start()
        {
        }

        void Update()
        {
        }

        public void EndLife()
        {
            // The children named Dialog, Header, Title, Content and OptionContainer must exist in
            // the CustomDialog prefab, or Find returns null and the next access throws.
            GameObject customBg = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialog,
                MonoSingleton<GameCanvas>.Instance().DialogContainer);
            var dialog = customBg.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = L.GetString("你确定吗？");
            dialog.Find("Title").GetComponent<Text>().text = L.GetString("结束这一生");
            var contentTr = dialog.Find("Content");
            var content = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, contentTr);
            content.text = L.GetString("你不再眷恋这个世界了吗？");
            var container = dialog.Find("OptionContainer");
            var button1 = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, container);
            button1.transform.Find("Text").GetComponent<Text>().text = L.GetString("结束这一生");
            var button2 = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, container);
            button2.transform.Find("Text").GetComponent<Text>().text = L.GetString("我再想想");

            // Confirm hides the activity panel and destroys the dialog before marking the player
            // dead with the localized reason; the other button only closes the dialog.
            button1.onClick.AddListener(() =>
            {
                MonoSingleton<GameCanvas>.Instance().Activities.HidePanel();
                Destroy(customBg);
                Singleton<UserInfo>.Instance.Me.Dead(L.GetString("自杀"));
            });

            button2.onClick.AddListener(() =>
            {
                Destroy(customBg);
            });

            MonoSingleton<Dialog>.Instance().AddLast(customBg, AnimType.Scale);
        }

        public void NewLifeStart()
        {
            // With RebornCount at 3 no video is shown; at 4 or more it is, before any reset work
            // starts.
            if (Singleton<PlayerGuid>.Instance.RebornCount > 3)
            {
                Singleton<Advertisement>.Instance.ShowRewardVideo();
            }

            //清理角色，重置环境
            MonoSingleton<AudioManager>.Instance().PlayUISound(AudioEnum.Special);
            MonoSingleton<AudioManager>.Instance().PlayUISound(AudioEnum.下一年);
            // EndLife runs before NewLife, and UpdateAllProperty runs only after NewLife, so it
            // reads the state NewLife has set up.
            Singleton<UserInfo>.Instance.EndLife();
            MonoSingleton<PlayerInfo>.Instance().Education.gameObject.SetActive(false);
            Singleton<UserInfo>.Instance.NewLife();
            Singleton<UserInfo>.Instance.UpdateAllProperty();
            Singleton<UserInfo>.Instance.LastJobMoney = 0;
        }
    }
}
