/*
 * Registers a builder for each scene name, and each builder creates that scene from scratch
 * through small helpers that find or make child objects by path. BuildGame makes the manager
 * components first, then the inactive prefab holder, the main screen, every window, and the rank,
 * death, blink and loading layers. It then hands the built pieces to GameCanvas, Status, Rank and
 * the panels through their fields. Clicks are wired with UnityEventTools persistent listeners,
 * which are stored on each button's onClick the way inspector wiring is. Every window starts
 * inactive, and Closes gives it a close button.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MyLife
{
    /// <summary>
    /// The two scenes as Unity's scene files would hold them: objects, components, prefabs and the
    /// inspector's wiring. Roots are drawn in order (a later Canvas lies on top), and components
    /// wake and start in the order they are added, so the managers come first.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Only Start and Game are registered here, and each name maps to the method that builds
        /// that whole scene.
        /// </summary>
        public static void Register()
        {
            SceneManager.Register("Start", BuildStart);
            SceneManager.Register("Game", BuildGame);
        }

        private static void BuildStart()
        {
            // EnterGame is added to the canvas root itself, so the button's listener targets a
            // component that lives in the scene.
            var root = Layer("StartCanvas", true);
            Label(root.transform, "Title", "我的人生");
            Btn(root.transform, "进入游戏", root.AddComponent<EnterGame>().EnterGameScene);
        }

        private static void BuildGame()
        {
            // Managers: GameCanvas loads the saved game, Dialog makes its queue before anyone
            // queues, PlayerInfo (main screen) starts before HistoryRecord.
            var managers = new GameObject("GameManager");
            var canvas = managers.AddComponent<GameCanvas>();
            managers.AddComponent<Dialog>();
            var status = managers.AddComponent<Status>();
            managers.AddComponent<EventTimeline>();
            managers.AddComponent<Exam>();
            managers.AddComponent<Prison>();
            managers.AddComponent<AudioManager>();
            var endMyLife = managers.AddComponent<EndMyLife>();
            // Rank sits on its own object next to an EasyTween, whose rectTransform is pointed at
            // the rank panel further down.
            var rankObject = new GameObject("Rank");
            var rank = rankObject.AddComponent<Rank>();
            var rankTween = rankObject.AddComponent<EasyTween>();

            // The holder is deactivated before anything is added to it, so every template under it
            // is inactive in the hierarchy from the start. BuildPrefabs also fills canvas and rank
            // template fields.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            BuildPrefabs(prefabs.transform, canvas, rank);

            // Main screen: profile card and history log; its buttons are added once the panels exist.
            var main = Layer("MainScreen", true).transform;
            var playerInfo = Add<PlayerInfo>(main, "PlayerInfo");
            Add<Image>(playerInfo.transform, "Avatar");
            Label(playerInfo.transform, "Name");
            Label(playerInfo.transform, "Money");
            Add<Image>(playerInfo.transform, "Occupation/Image");
            Label(playerInfo.transform, "Occupation/Text");
            var history = Add<HistoryRecord>(main, "HistoryRecord");
            // HistoryRecord gets its scroll view and a hidden Text template in the viewport, which
            // serves as the per-record item.
            history.RecordScrollRect = Scroll(history.transform);
            history.HistoryRecordPrefab = Template<Text>(history.RecordScrollRect.viewport, "Text");

            // Occupation is made first because the next three Window calls take its transform as
            // parent, which nests them as Canvases under it.
            var occupation = Window<Occupation>("Occupation", "职业");
            // Education and military hide their parent, the Occupation panel, when they are done.
            var jobs = Window<JobPanel>("JobPanel", "工作", occupation.transform);
            // This row template is placed under the viewport but not stored in any field here;
            // only its name, Item, ties it to the panel.
            Row(Scroll(jobs.transform).viewport, "Item", "Name", "Salary", "Icon");
            var education = Window<EducationPanel>("EducationPanel", "教育", occupation.transform);
            Row(Scroll(education.transform).viewport, "Item", "Name", "RequiredScore", "Icon");
            var military = Window<MilitaryPanel>("MilitaryPanel", "军队", occupation.transform);
            Row(Scroll(military.transform).viewport, "Item", "Text", "Icon");
            // MilitaryPanel is not stored on Occupation; only its button and close button reach
            // it.
            occupation.JobPanel = jobs;
            occupation.EducationPanel = education;
            status.Occupation = occupation;
            Btn(occupation.transform, "工作", jobs.ShowPanel);
            Btn(occupation.transform, "教育", education.ShowPanel);
            Btn(occupation.transform, "军队", military.ShowPanel);
            Closes(occupation, jobs, education, military);

            var activities = Window<ActivitiesPanel>("ActivitiesPanel", "活动");
            // The club and super-brain components are added to the activities window's own object
            // instead of getting windows of their own, and SuperBrainPanel is pointed back at that
            // same object.
            var club = activities.gameObject.AddComponent<ClubPanel>();
            var superBrain = activities.gameObject.AddComponent<SuperBrainPanel>();
            superBrain.ActivitiesPanel = activities.gameObject;
            var mindAndBody = Window<MindAndBodyPanel>("MindAndBodyPanel", "身心");
            Btn(mindAndBody.transform, "健身房", mindAndBody.ExerciseBody);
            Btn(mindAndBody.transform, "图书馆", mindAndBody.GoToLibrary);
            Btn(mindAndBody.transform, "瑜伽馆", mindAndBody.Meditation);
            Btn(mindAndBody.transform, "电影院", mindAndBody.GoToMovie);
            var doctors = Window<DoctorsPanel>("DoctorsPanel", "医生");
            // IntBtn stores the integer with the listener, so one SwitchDoctorType method serves
            // both buttons with 1 and 2, just as SwitchAlternativeType gets 1 to 4 below.
            IntBtn(doctors.transform, "看医生", doctors.SwitchDoctorType, 1);
            IntBtn(doctors.transform, "找方士", doctors.SwitchDoctorType, 2);
            var therapy = Window<TrationalDoctorPanel>("TrationalDoctorPanel", "理疗");
            IntBtn(therapy.transform, "针灸", therapy.SwitchAlternativeType, 1);
            IntBtn(therapy.transform, "按摩", therapy.SwitchAlternativeType, 2);
            IntBtn(therapy.transform, "足疗", therapy.SwitchAlternativeType, 3);
            IntBtn(therapy.transform, "水疗", therapy.SwitchAlternativeType, 4);
            // DoctorsPanel is given the activities and therapy objects and also its own object.
            doctors.ActivitiesPanelGameObject = activities.gameObject;
            doctors.AlternativePanelGameObject = therapy.gameObject;
            doctors.DoctorPanelGameObject = doctors.gameObject;
            Btn(activities.transform, "身心", mindAndBody.ShowPanel);
            Btn(activities.transform, "医生", doctors.ShowPanel);
            Btn(activities.transform, "理疗", therapy.ShowPanel);
            Btn(activities.transform, "酒吧", club.ShowClubDialog);
            Btn(activities.transform, "超级大脑", superBrain.EnterSuperBrain);
            Btn(activities.transform, "结束这一生", endMyLife.EndLife);
            Closes(activities, mindAndBody, doctors, therapy);

            var cars = Window<CarPanel>("CarPanel", "汽车");
            cars.CarPanelScrollRect = Scroll(cars.transform);
            // The header Text sits at Function/Text inside the scroll content, ahead of any rows
            // placed in that content.
            Label(cars.CarPanelScrollRect.content, "Function/Text", "我的汽车");
            // Row templates go under the inactive Prefabs holder, not under the scroll that lists
            // them.
            cars.MyCarPrefab = Row(prefabs.transform, "MyCar", "Name", "Image");
            var estates = Window<RealEstatePanel>("RealEstatePanel", "房产");
            var developers = Window<RealEstateDevelopersPanel>("RealEstateDevelopersPanel", "开发商");
            var market = Window<RealEstateMarketPanel>("RealEstateMarketPanel", "楼盘");
            estates.RealEstatePanelScrollRect = Scroll(estates.transform);
            // The buy button is placed on a Function object in the content and opens the
            // developers window.
            Btn(Child(estates.RealEstatePanelScrollRect.content, "Function").transform, "购买房产", developers.ShowPanel);
            estates.MyRealEstatePrefab = Row(prefabs.transform, "MyRealEstate", "Name", "Type", "Image");
            developers.RealEstateDevelopersPanelScrollRect = Scroll(developers.transform);
            developers.DeveloperPrefab = Row(prefabs.transform, "Developer", "Text", "Icon");
            // These fields chain the property windows: developers holds the market, and the market
            // holds the estates panel.
            developers.RealEstateMarketPanel = market;
            market.RealEstateMarketPanelScrollRect = Scroll(market.transform);
            market.RealEstatePrefab = Row(prefabs.transform, "RealEstate", "Name", "Type", "Money", "Image");
            market.RealEstatePanel = estates;
            Closes(cars, estates, developers, market);

            var relationships = Window<RelationshipPanel>("RelationshipPanel", "人际关系");
            relationships.RelationshipScrollRect = Scroll(relationships.transform);
            // The template sits in the viewport rather than the content, so RelationshipPanel's
            // OnEnable, which destroys every child of content, never removes it. Its child paths
            // match that panel's Find calls: Name, Relationship/Frame/Image, Relationship/Text,
            // and Accompany with its Text.
            var person = Child(relationships.RelationshipScrollRect.viewport, "Person");
            person.SetActive(false);
            Label(person.transform, "Name");
            Add<Image>(person.transform, "Relationship/Frame/Image").fillMethod = Image.FillMethod.Horizontal;
            Label(person.transform, "Relationship/Text");
            // The object is named Accompany, and the 陪伴 label is replaced per row by
            // RelationshipPanel.
            Btn(person.transform, "Accompany", "陪伴");
            relationships.PersonPrefab = person;
            var love = Window<LovePanel>("LovePanel", "恋爱");
            Closes(relationships, love);

            // The profile window is a plain Panel. Its lines under Dialog/Content and its bars
            // under Dialog are empty Texts and Images here.
            var profile = Window<Panel>("ProfilePanel", "个人资料");
            foreach (var line in new[] { "Name", "Gender", "Age", "Location", "Occupation", "Education", "Sexuality" })
            {
                Label(profile.transform, "Dialog/Content/" + line);
            }
            Bar(profile.transform, "Dialog/Happiness", "快乐");
            Bar(profile.transform, "Dialog/Health", "健康");
            Bar(profile.transform, "Dialog/IQ", "智商");
            Bar(profile.transform, "Dialog/Looks", "外貌");
            Bar(profile.transform, "Dialog/EQ", "情商");
            Bar(profile.transform, "Dialog/Moral", "道德");
            // The ligation button calls PlayerInfo on the main screen, not a component of the
            // profile window.
            Btn(profile.transform, "结扎手术", playerInfo.ShowLigationPanel);

            var setting = Window<SettingPanel>("SettingPanel", "设置");
            var items = Scroll(setting.transform).content;
            Add<Image>(Btn(items, "Sound", "静音", setting.MuteToggle).transform, "Icon");
            Add<Image>(Btn(items, "LogEnable", "日志", setting.LogEnable).transform, "Icon");
            Btn(items, "RemoveAds", "去除广告", setting.RemoveAds);
            Btn(items, "ChangeLanguage", "切换语言", setting.ChangeLanguage);
            Btn(items, "Share", "分享", setting.Share);
            Btn(items, "StartNewLife", "开始新人生", setting.StartNewLife);
            Btn(items, "ExitGame", "退出游戏", setting.ExitGame);
            var tombs = Window<TombPanel>("TombPanel", "墓地");
            Row(Scroll(tombs.transform).viewport, "Tomb", "Name", "Age", "Time");
            Closes(profile, setting, tombs);

            // The rank screen is a bare inactive layer, not a Panel window, so Closes does not
            // apply to it; its close button calls Rank.HidePanel below.
            var rankPanel = Layer("RankPanel", false).transform;
            Label(rankPanel, "Title", "排行榜");
            rank.LoadGameObject = Label(rankPanel, "Loading", "加载中…").gameObject;
            rank.LoadGameObject.SetActive(false);
            // The tabs are kept in the same order as the four content lists, because index i pairs
            // each tab with its list.
            var tabs = new[]
            {
                Btn(rankPanel, "财富榜", rank.GetWorthRank), Btn(rankPanel, "寿命榜", rank.GetAgeRank),
                Btn(rankPanel, "情人榜", rank.GetSweetersRank), Btn(rankPanel, "艳遇榜", rank.GetHookTimeRank),
            };
            rank.WorthContent = Child(rankPanel, "WorthContent");
            rank.AgeContent = Child(rankPanel, "AgeContent");
            rank.SweetersContent = Child(rankPanel, "SweetersContent");
            rank.HookTimeContent = Child(rankPanel, "HookTimeContent");
            // Tabs: a list's button shows that list alone.
            var lists = new[] { rank.WorthContent, rank.AgeContent, rank.SweetersContent, rank.HookTimeContent };
            for (int i = 0; i < tabs.Length; i++)
            {
                // The list is copied into a loop-local so that each closure holds its own. A
                // lambda reading lists[i] would see i after the loop has ended, which is 4, and
                // would index past the array.
                var shown = lists[i];
                // Each tab ends up with two listeners: the Rank method passed to Btn, and this
                // visibility switch.
                UnityEventTools.AddPersistentListener(tabs[i].onClick, () =>
                {
                    foreach (var list in lists)
                    {
                        // Shows the chosen list and hides the other three; tapping 寿命榜, for
                        // example, leaves only AgeContent active.
                        list.SetActive(list == shown);
                    }
                });
            }
            Btn(rankPanel, "关闭", rank.HidePanel);
            // The cast relies on the Canvas that Layer added, which brings a RectTransform with
            // it.
            rankTween.rectTransform = (RectTransform)rankPanel;

            // The death window holds the tombstone texts, a fact list, and a hidden life-record
            // view with its own Text template.
            var death = Window<DeathPanel>("DeathPanel", "墓碑");
            var tomb = death.transform;
            Add<Image>(tomb, "Tomb/Image");
            Label(tomb, "Tomb/NameText");
            Label(tomb, "Tomb/AgeText");
            Label(tomb, "Tomb/DiedYearText");
            // Child makes this whole path, so Scroll View, Viewport and Content are plain objects
            // here, not a ScrollRect.
            var facts = Child(tomb, "Tomb/Scroll View/Viewport/Content").transform;
            foreach (var line in new[] { "WorthText", "ResidenceText", "CancerText", "EducationText", "LoverText",
                "ChildrensText", "GrandChildrensText", "PrisonText" })
            {
                Label(facts, line);
            }
            Bar(facts, "Happiness", "幸福");
            Bar(facts, "Karma", "善恶");
            Label(facts, "FamilyText");
            Label(facts, "EvaluateText");
            // The 生平 button is made with no listener here.
            Btn(tomb, "Tomb/HistoryButton", "生平");
            var lifeRecord = Child(tomb, "HistoryRecord");
            lifeRecord.SetActive(false);
            Template<Text>(Scroll(lifeRecord.transform).viewport, "Text");
            Btn(lifeRecord.transform, "收起", () => lifeRecord.SetActive(false));
            var nextLife = Add<StartLifeCanvas>(tomb, "NextLife");
            // 再来一生 gets two listeners in this order: StartSecondLife on the NextLife component,
            // then death.HidePanel.
            Btn(tomb, "NextLife", "再来一生", nextLife.StartSecondLife, death.HidePanel);
            Closes(death);
            rank.DeathPanel = death.gameObject;

            // The blink layer starts hidden, and its 继续 button only deactivates it again.
            var blink = Layer("BlinkCanvas", false);
            Label(blink.transform, "Text", "新的人生开始了");
            Btn(blink.transform, "继续", () => blink.SetActive(false));

            // The loading layer is active from the start and is a later root than every window, so
            // it lies over them.
            var loading = Layer("LoadingPanel", true).AddComponent<LoadingPanel>();
            loading.LoadingImage = Add<Image>(loading.transform, "Image");
            Label(loading.transform, "Text", "加载中…");
            loading.AnimTime = 1;

            // The main-screen buttons come last because each one needs a panel built above. They
            // go onto the same main transform as the profile card.
            Btn(main, "下一年", status.NextYear);
            Btn(main, "活动", activities.ShowPanel);
            Btn(main, "职业", occupation.ShowPanel);
            Btn(main, "汽车", cars.ShowPanel);
            Btn(main, "房产", estates.ShowPanel);
            Btn(main, "人际关系", relationships.ShowPanel);
            Btn(main, "个人资料", profile.ShowPanel);
            Btn(main, "设置", setting.ShowPanel);
            Btn(main, "墓地", tombs.ShowPanel);
            Btn(main, "排行榜", rank.ShowPanel);

            // GameCanvas receives the panels only after all of them exist.
            canvas.Activities = activities;
            canvas.ProfilePanel = profile.transform;
            canvas.DeathPanel = death;
            canvas.LovePanel = love;
            canvas.RelationshipPanel = relationships;
            canvas.BlinkCanvas = blink;
            // Last root, so dialogs draw over everything.
            canvas.DialogContainer = new GameObject("DialogContainer").transform;
        }

        /// <summary>Prefabs live under an inactive holder, so they never run themselves.</summary>
        private static void BuildPrefabs(Transform holder, GameCanvas canvas, Rank rank)
        {
            // The three dialog templates differ in layout. CustomDialog and CustomDialogTapDestroy
            // nest their parts under Dialog/, while CustomDialogNoDestroy keeps Header, Title,
            // Content/Text and OptionContainer at its top level, with a ready 确定 option.
            var dialog = Layer("CustomDialog", false, holder).transform;
            Label(dialog, "Dialog/Header");
            Label(dialog, "Dialog/Title");
            Child(dialog, "Dialog/Content");
            Child(dialog, "Dialog/OptionContainer");
            canvas.CustomDialog = dialog.gameObject;

            var noDestroy = Layer("CustomDialogNoDestroy", false, holder).transform;
            Label(noDestroy, "Header");
            Label(noDestroy, "Title");
            Label(noDestroy, "Content/Text");
            Btn(Child(noDestroy, "OptionContainer").transform, "Option", "确定");
            canvas.CustomDialogNoDestroy = noDestroy.gameObject;

            // A tap closes the notice: the tap button calls the root's own DestroySelf (the copy's,
            // once instantiated).
            var tap = Layer("CustomDialogTapDestroy", false, holder);
            Label(tap.transform, "Dialog/Header");
            Label(tap.transform, "Dialog/Title");
            Child(tap.transform, "Dialog/Content");
            Btn(tap.transform, "Tap", "继续", tap.AddComponent<DestroySelf>().DestroyMySelf);
            canvas.CustomDialogTapDestroy = tap;

            // Option is made with an empty label. This template and the Text, Image, InputField,
            // Dropdown and slider templates sit directly in the holder.
            canvas.Option = Btn(holder, "Option", "");
            canvas.Text = Label(holder, "Text");
            canvas.Image = Add<Image>(holder, "Image");
            canvas.InputField = Add<InputField>(holder, "InputField");
            canvas.Dropdown = Add<Dropdown>(holder, "Dropdown");
            // The dropdown's captionText points at a Label child made here, so the selected option
            // has a Text to show in.
            canvas.Dropdown.captionText = Label(canvas.Dropdown.transform, "Label");
            // The slider template is a Bar with an empty label, stored as its GameObject.
            canvas.EasySlider = Bar(holder, "EasySlider", "").gameObject;

            rank.WorthRankPre = RankRow(holder, "WorthRankPre");
            rank.AgeRankPre = RankRow(holder, "AgeRankPre");
            rank.SweetersRankPre = RankRow(holder, "SweetersRankPre");
            rank.HookTimeRankPre = RankRow(holder, "HookTimeRankPre");
        }

        /// <summary>
        /// Rank rows are Rows with Rank, Name and Age texts, plus an Image added to the row object
        /// itself.
        /// </summary>
        private static GameObject RankRow(Transform holder, string name)
        {
            var row = Row(holder, name, "Rank", "Name", "Age");
            row.AddComponent<Image>();
            return row;
        }

        /// <summary>Child by path, made where missing ('/' descends).</summary>
        private static GameObject Child(Transform parent, string path)
        {
            // Each segment is looked up under the current parent and made there if absent, so
            // paths sharing a prefix reuse objects. Child(x, "Dialog/Title") after Child(x,
            // "Dialog/Header") adds only Title under the existing Dialog.
            foreach (string name in path.Split('/'))
            {
                var found = parent.Find(name);
                if (found == null)
                {
                    found = new GameObject(name).transform;
                    found.SetParent(parent);
                }
                parent = found;
            }
            return parent.gameObject;
        }

        /// <summary>
        /// Child may return an object made earlier, in which case the component is added to that
        /// object instead of a fresh one.
        /// </summary>
        private static T Add<T>(Transform parent, string path) where T : Component
        {
            return Child(parent, path).AddComponent<T>();
        }

        private static Text Label(Transform parent, string path, string text = "")
        {
            var label = Add<Text>(parent, path);
            label.text = text;
            return label;
        }

        /// <summary>
        /// The object name doubles as the label: Btn(main, "下一年", status.NextYear) makes an object
        /// named 下一年 that shows 下一年.
        /// </summary>
        private static Button Btn(Transform parent, string label, params UnityAction[] calls)
        {
            return Btn(parent, label, label, calls);
        }

        /// <summary>A button object with a child Text, its clicks wired as the inspector would.</summary>
        private static Button Btn(Transform parent, string name, string label, params UnityAction[] calls)
        {
            // The Text child is always named Text, which is the name RelationshipPanel finds under
            // Accompany.
            var button = Add<Button>(parent, name);
            Label(button.transform, "Text", label);
            foreach (var call in calls)
            {
                // Each entry in calls adds one persistent listener, in the order given.
                UnityEventTools.AddPersistentListener(button.onClick, call);
            }
            return button;
        }

        private static void IntBtn(Transform parent, string label, UnityAction<int> call, int argument)
        {
            // The button is made with no call of its own, and the int listener stores the
            // argument. A click then runs call(argument), e.g. SwitchAlternativeType(3) for 足疗.
            UnityEventTools.AddIntPersistentListener(Btn(parent, label).onClick, call, argument);
        }

        /// <summary>A Canvas object: a layer of the screen while it is active.</summary>
        private static GameObject Layer(string name, bool active, Transform parent = null)
        {
            // With a parent, the layer is found or made through Child and may be an existing
            // object; without one, it is a new root.
            var layer = parent == null ? new GameObject(name) : Child(parent, name);
            // The active state is set before any component is added; on an inactive object, Awake
            // of components added later waits until activation.
            layer.SetActive(active);
            layer.AddComponent<Canvas>();
            return layer;
        }

        /// <summary>A panel: a Canvas (a root unless parent is given), hidden until shown, with its title.</summary>
        private static T Window<T>(string name, string title, Transform parent = null) where T : Panel
        {
            // The window is already inactive when T is added, so T's Awake waits for the first
            // show. OnEnable runs on every show, which is when RelationshipPanel rebuilds its
            // rows.
            var root = Layer(name, false, parent);
            Label(root.transform, "Title", title);
            return root.AddComponent<T>();
        }

        private static void Closes(params Panel[] panels)
        {
            foreach (var panel in panels)
            {
                // Each close button sits on the panel's root and calls that same panel's
                // HidePanel.
                Btn(panel.transform, "关闭", panel.HidePanel);
            }
        }

        private static ScrollRect Scroll(Transform parent)
        {
            // The ScrollRect sits on Scroll View, with Viewport and Content made under it and
            // assigned as its viewport and content.
            var scroll = Add<ScrollRect>(parent, "Scroll View");
            scroll.viewport = (RectTransform)Child(scroll.transform, "Viewport").transform;
            scroll.content = (RectTransform)Child(scroll.viewport, "Content").transform;
            return scroll;
        }

        /// <summary>An inactive item template (the code clones it and shows the clone).</summary>
        private static T Template<T>(Transform parent, string name) where T : Component
        {
            // The component is added first and the object deactivated afterward, the reverse of
            // Layer's order.
            var template = Add<T>(parent, name);
            template.gameObject.SetActive(false);
            return template;
        }

        /// <summary>An inactive row template: a Button with Texts, and an Image for the children named Icon or Image.</summary>
        private static GameObject Row(Transform parent, string name, params string[] children)
        {
            // Icon and Image children get an Image and any other name gets a Text. For example,
            // Row(p, "Item", "Name", "Salary", "Icon") gives two Texts and one Image.
            var row = Template<Button>(parent, name).gameObject;
            foreach (var child in children)
            {
                if (child == "Icon" || child == "Image")
                {
                    Add<Image>(row.transform, child);
                }
                else
                {
                    Label(row.transform, child);
                }
            }
            return row;
        }

        /// <summary>A named bar: its label Text and a filled Frame/Image.</summary>
        private static Transform Bar(Transform parent, string path, string label)
        {
            // The label goes at Text and a horizontally filled Image at Frame/Image, the same
            // layout the relationship rows use for their bar.
            var bar = Child(parent, path).transform;
            Label(bar, "Text", label);
            Add<Image>(bar, "Frame/Image").fillMethod = Image.FillMethod.Horizontal;
            return bar;
        }
    }
}
