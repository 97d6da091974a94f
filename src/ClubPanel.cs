/*
 * Offers a choice of bars and plays out the visit. ShowClubDialog draws up to three club names at
 * random from the text database. Each option button passes its name to ShowGoToClubResult and
 * destroys the choice dialog. ShowGoToClubResult hides all panels and shows a tap-to-close dialog
 * with a random enjoyment bar. It raises an addiction probability on every visit, and only on the
 * year's first visit does it add happiness and possibly roll a club event.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace MyLife
{
    public class ClubPanel : MonoBehaviour
    {
        public void ShowClubDialog()
        {
            var dialogObj = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialog, MonoSingleton<GameCanvas>.Instance().DialogContainer);
            var dialog = dialogObj.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("娱乐");
            dialog.Find("Title").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("酒吧");
            var dialogContent = dialog.Find("Content");
            var text = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
            text.text = Localization.L.GetString("你想要去哪一个酒吧？");

            var db = Singleton<Database>.Instance.GetDatabase<TextDatabase>();
            if (db != null)
            {
                var clubs = db.Clubs.ToList();
                var op = dialog.Find("OptionContainer");
                // Draws without replacement: each pick is removed, so the options are distinct.
                // With fewer than three clubs the loop stops when the list runs out, e.g. two
                // clubs give two options.
                for (int i = 0; i < 3 && clubs.Count > 0; i++)
                {
                    var club = clubs[Utility.Random.GetRandom(clubs.Count)];
                    var option = Instantiate(MonoSingleton<GameCanvas>.Instance().Option, op);
                    option.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = club;
                    clubs.Remove(club);
                    // club is declared inside the loop, so each listener keeps its own name rather
                    // than the last one picked.
                    option.onClick.AddListener(() =>
                    {
                        ShowGoToClubResult(club);
                        Destroy(dialogObj);
                    });
                }
            }

            MonoSingleton<Dialog>.Instance().AddLast(dialogObj, AnimType.Scale);
        }

        public void ShowGoToClubResult(string clubName)
        {
            Panel.HideAllPanel();

            var resultDialogObj = Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy, MonoSingleton<GameCanvas>.Instance().DialogContainer);
            var resultDialog = resultDialogObj.transform.Find("Dialog");
            resultDialog.Find("Header").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("娱乐");
            resultDialog.Find("Title").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("前往...");
            var dialogContent = resultDialog.Find("Content");
            var text = Instantiate(MonoSingleton<GameCanvas>.Instance().Text, dialogContent);
            text.text = Utility.Text.Format(Localization.L.GetString("你到了{0}酒吧"), clubName);

            // Random.value lies in 0..1 inclusive, and this one draw sets both the bar fill and,
            // on a first visit, the happiness gain.
            var val = UnityEngine.Random.value;
            var slider = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().EasySlider, resultDialog);
            slider.transform.Find("Frame/Image").GetComponent<UnityEngine.UI.Image>().fillAmount = val;
            slider.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = Localization.L.GetString("愉悦");

            MonoSingleton<Dialog>.Instance().AddLast(resultDialogObj, AnimType.Scale);

            UserInfo.Instance.IncreaseAddictionProbability(Localization.L.GetString("酒瘾"), 1);
            if (UserInfo.Instance.YearData.IsFirstDoSomething("GoToClub"))
            {
                // Truncation maps the bar to 0..20, e.g. a value of 0.73 gives 14 happiness.
                UserInfo.Instance.UpdateHappiness((int)(val * 20));
				// Real2 is compared with 0.5, so about half of first visits also roll a random
				// event tagged Club.
				if(MersenneTwister.MT19937.Real2() < 0.5)
					MonoSingleton<EventTimeline>.Instance().RandomForEvent("Club", null);
            }
        }
    }
}
