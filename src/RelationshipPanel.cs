/*
 * Rebuilds the relationship list each time the panel is enabled: old rows are destroyed, then a
 * row is cloned from PersonPrefab for each living father, mother, lover and child found by id in
 * PersonCollection. Each row shows a relationship bar and an accompany button that raises
 * Relationship unless WhetherAccompanied is already set. The panel also shows the pregnancy
 * dialog, whose option creates and registers the child and then opens the naming dialog. It ends
 * the player's current relationship with a history line.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    /// <summary>
    /// Lists father, mother, lover and children with their relationship bars; each can be accompanied once a
    /// year. Also ends relationships and carries a pregnancy to the birth.
    /// </summary>
    public class RelationshipPanel : Panel
    {
        /// <summary>Relationship gained by accompanying someone (once a year each).</summary>
        private const int AccompanyRaise = 10;

        public ScrollRect RelationshipScrollRect;
        public GameObject PersonPrefab;

        private void OnEnable()
        {
            Person me = Singleton<UserInfo>.Instance.Me;
            // Rows are hidden before Destroy because Unity removes them only at the end of the
            // frame; without this they would still show beside the new rows.
            foreach (Transform row in RelationshipScrollRect.content)
            {
                row.gameObject.SetActive(false);
                Destroy(row.gameObject);
            }

            if (me == null)
            {
                return;
            }

            AddRow(Find(me.Father));
            AddRow(Find(me.Mother));
            AddRow(Find(me.Lover));
            foreach (int id in me.Children)
            {
                AddRow(Find(id));
            }
        }

        private void AddRow(Person person)
        {
            // Null covers ids that are unset or not found, so a missing parent, lover or child
            // simply gets no row.
            if (person == null || person.IsDead)
            {
                return;
            }

            Transform row = Instantiate(PersonPrefab, RelationshipScrollRect.content).transform;
            row.gameObject.SetActive(true);
            row.Find("Name").GetComponent<Text>().text = Utility.Text.Format(Localization.L.GetString("{0} {1}（{2}岁）"),
                person.Appellation, person.Name, person.Age);
            Image bar = row.Find("Relationship/Frame/Image").GetComponent<Image>();
            Text barText = row.Find("Relationship/Text").GetComponent<Text>();
            ShowRelationship(person, bar, barText);
            Button accompany = row.Find("Accompany").GetComponent<Button>();
            accompany.transform.Find("Text").GetComponent<Text>().text =
                Utility.Text.Format(Localization.L.GetString("陪伴{0}"), person.Appellation);
            // The lambda captures this row's person, bar and barText, so each button updates only
            // its own row.
            accompany.onClick.AddListener(() =>
            {
                if (person.WhetherAccompanied)
                {
                    MonoSingleton<Dialog>.Instance().ShowResultDialog(Localization.L.GetString("陪伴"),
                        Utility.Text.Format(Localization.L.GetString("今年你已经陪伴过{0}了"), person.Name), Display.Immediately);
                    return;
                }

                person.WhetherAccompanied = true;
                person.Relationship = Utility.Math.MinMaxControl(person.Relationship + AccompanyRaise, 0, 100);
                ShowRelationship(person, bar, barText);
                MonoSingleton<HistoryRecord>.Instance().Append(Utility.Text.Format(
                    Localization.L.GetString("我陪伴了我的{0}{1}"), person.Appellation, person.Name));
            });
        }

        private static void ShowRelationship(Person person, Image bar, Text text)
        {
            // Float division gives the fill fraction, e.g. 40 gives 0.4; integer division would
            // give 0 for every value under 100.
            bar.fillAmount = person.Relationship / 100f;
            text.text = Utility.Text.Format(Localization.L.GetString("关系：{0}"), person.Relationship);
        }

        public void ShowPregnancyDialog(Person mother)
        {
            GameObject customDialog = LovePanel.NewDialog(Localization.L.GetString("家庭"),
                Localization.L.GetString("怀孕"), mother.IsMe()
                    ? Localization.L.GetString("你怀孕了")
                    : Utility.Text.Format(Localization.L.GetString("{0}怀孕了"), mother.Name));
            LovePanel.AddOption(customDialog.transform.Find("Dialog/OptionContainer"), "迎接新生命", () =>
            {
                Destroy(customDialog);
                Person me = Singleton<UserInfo>.Instance.Me;
                // When the player is the mother, the child's father is the player's lover;
                // otherwise the player is the father. The constructor registers the child in
                // PersonCollection and assigns InstanceID, so the id added to Children is already
                // valid.
                var child = new Person((Gender)UnityEngine.Random.Range(0, 2), 0,
                    mother.IsMe() ? me.Lover : me.InstanceID, mother.InstanceID);
                child.Appellation = child.Gender == Gender.Female ? "女儿" : "儿子";
                me.Children.Add(child.InstanceID);
                Singleton<UserInfo>.Instance.Childrens++;
                MonoSingleton<Dialog>.Instance().ShowBornDialog(child, Localization.L.GetString("新生命"),
                    Utility.Text.Format(Localization.L.GetString("一个{0}孩出生了，给孩子取个名字吧"),
                        child.Gender == Gender.Female ? "女" : "男"));
            });
            MonoSingleton<Dialog>.Instance().AddLast(customDialog);
        }

        public void BreakUp(Person lover)
        {
            End(lover, "我和{0}分手了");
        }

        public void CallOffMarriage()
        {
            End(Find(Singleton<UserInfo>.Instance.Me.Lover), "我和{0}取消了婚约");
        }

        public void ActuallyDevorce()
        {
            End(Find(Singleton<UserInfo>.Instance.Me.Lover), "我和{0}离婚了");
        }

        /// <summary>
        /// Lover is cleared even when no person is found. The history line needs a name, so it is
        /// written only for a found lover.
        /// </summary>
        private static void End(Person lover, string record)
        {
            Singleton<UserInfo>.Instance.Me.Lover = null;
            if (lover != null)
            {
                MonoSingleton<HistoryRecord>.Instance()
                    .Append(Utility.Text.Format(Localization.L.GetString(record), lover.Name));
            }
        }

        private static Person Find(int? id)
        {
            return Singleton<PersonCollection>.Instance.FindPerson(id);
        }
    }
}
