/*
 * Builds and sequences the game's modal popups: results, deaths, births, illnesses, addictions,
 * loans, tuition requests, confirmations and the save-upload prompt. Each Show method instantiates
 * a dialog prefab under the canvas's dialog container, fills its Header, Title and Content
 * children, and wires button listeners that apply game effects and then destroy the dialog.
 * Dialogs passed to AddLast wait in a linked list, and Update activates them one at a time, moving
 * on once the front one has been destroyed. Other dialogs are activated at once and run outside
 * the queue. The player's death flows from ShowDeathDialog through GenerateTombInfo and, once
 * confirmed, through PostSave and PostInfo to an HTTP upload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    /// <summary>
    /// Other code reaches it through MonoSingleton&lt;Dialog&gt;. The queue below exists only after
    /// Start has run, so AddLast, AddAfter and the queued Show methods depend on Start having been
    /// called.
    /// </summary>
    public class Dialog:MonoSingleton<Dialog>
    {
        /// <summary>
        /// The queue entry currently on screen. It is null before anything has been shown and right
        /// after the front entry's GameObject is found destroyed. Update compares it with
        /// List.First to decide when to activate the next entry.
        /// </summary>
        public DialogObj DialogObj;
        #region //对话框队列
        //当前正在展示的对话框对象

        //对话框队列
        public LinkedList<DialogObj> List; //先进先出

        #endregion

        private void Start()
        {
            // Queue order is display order: AddLast appends, AddAfter can splice an entry in, and
            // only List.First is ever activated.
            List = new LinkedList<DialogObj>();
        }
        

        /// <summary>
        /// Runs the queue once per frame. A dialog's buttons only destroy its GameObject; Unity's
        /// overloaded equality then reports the destroyed Dialog as null, and that is how a
        /// finished front entry is detected and dropped. Only the front entry is checked. A
        /// destroyed entry further back is taken by GetFirst when it reaches the front, is not
        /// activated, and is removed on the following frame.
        /// </summary>
        private void Update()
        {
            if (List.Count>0)
            {
                if (List.First.Value.Dialog==null)
                {
                    List.RemoveFirst();
                    // Clearing the current entry makes the branch below activate the new front
                    // entry in this same frame.
                    DialogObj = null;
                }
                
                if (DialogObj==null)
                {
                    GetFirst();
                }
                else if (DialogObj!=List.First.Value)
                {
                    // This branch runs when the current dialog is still alive but is no longer at
                    // the front, for example after AddAfter moved it behind another entry. The new
                    // front entry is activated, and nothing here hides the earlier one.
                    GetFirst();
                }
            }
            
        }

        


        #region 出入队列

        /// <summary>
        /// 入队
        /// </summary>
        /// <param name="dialog"></param>
        public void EnqueueDialog(DialogObj dialog)
        {
            QueueDialog();
        }

        /// <summary>
        /// Moves or inserts newNode so it sits directly after node, or at the end of the queue when
        /// node is not queued. Both lookups use LinkedList.Find, which matches by Equals and
        /// returns the first match. Example: with [A,B,C], AddAfter(A,C) removes C and gives
        /// [A,C,B]; then AddAfter(X,D) with X absent gives [A,C,B,D].
        /// </summary>
        public void AddAfter(DialogObj node, DialogObj newNode)
        {
            var currentNode = List.Find(node);
            var existNode = List.Find(newNode);
            if (existNode!=null)
            {
                // Removing the existing node first means newNode is moved rather than listed a
                // second time.
                List.Remove(existNode);
                if (currentNode!=null)
                {
                    List.AddAfter(currentNode, newNode);
                }
                else
                {
                    List.AddLast(newNode);
                }
                
            }
            else
            {
                if (currentNode!=null)
                {
                    List.AddAfter(currentNode, newNode);
                }
                else
                {
                    List.AddLast(newNode);
                }
                
            }
        }

        /// <summary>
        /// Appends an existing entry. It is only activated when it reaches the front and Update
        /// calls GetFirst.
        /// </summary>
        public void AddLast(DialogObj newNode)
        {
            List.AddLast(newNode);
        }

        /// <summary>
        /// Wraps a dialog GameObject with its entrance animation type, Scale by default. Every
        /// queued Show method goes through this overload.
        /// </summary>
        public void AddLast(GameObject newDialog, AnimType animType = AnimType.Scale)
        {
            List.AddLast(new DialogObj(newDialog,animType));
        }


        public void QueueDialog()
        {
        }

        #endregion


        #region 第一个截取
        /// <summary>
        /// 获取第一个
        /// </summary>
        public void GetFirst()
        {
            // Makes the front entry current, then activates it and plays its entrance animation
            // with the same 0.2f value every immediate Show method passes.
            if (List.Count>0)
            {
                // The current entry is set even when its GameObject is already destroyed, so
                // Update can drop it on the next frame.
                DialogObj=List.First.Value;
                if (DialogObj.Dialog!=null)
                {
                    DialogObj.Dialog.SetActive(true);
                    Anim.DialogAnim(DialogObj.Dialog,DialogObj.AnimType,0.2f);

                }
            }
        }
        #endregion




       
        /// <summary>
        /// Shows a notice with a caller-supplied title and one body line, built from the
        /// CustomDialogTapDestroy prefab, whose Dialog child holds Header, Title and Content. With
        /// Display.AddLast it joins the queue. Any other value activates it at once alongside
        /// whatever the queue is showing, which is how PostSave puts its empty-name error over the
        /// open prompt.
        /// </summary>
        public void ShowResultDialog(string header, string body, Display display =Display.AddLast)
        {
            
            GameObject customDialog =  GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy,MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Transform dialog = customDialog.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = Localization.L.GetString("通知");
            dialog.Find("Title").GetComponent<Text>().text = header;
            Transform content = dialog.Find("Content");
            // The body is a fresh Text instance under Content, so each call adds exactly one line.
            Text t = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Text,content);
            t.text = body;
            if (display==Display.AddLast)
            {
                AddLast(customDialog, AnimType.Scale);
            }
            else
            {
                customDialog.SetActive(true);
                Anim.DialogAnim(customDialog, AnimType.Scale, 0.2f);
            }
           
            
        }

        




        /// <summary>
        /// Announces a death. For the player it writes the obituary, ends the life and starts the
        /// tombstone flow. For anyone else it is a funeral invitation whose two buttons apply
        /// different effects. In both cases the dialog is queued at the end rather than shown at
        /// once. title and body replace the player's default texts only when non-empty, and are not
        /// used for other people.
        /// </summary>
        public void ShowDeathDialog(Person person, string reason,string title=null,string body=null)
        {
            GameObject dialog = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogNoDestroy,
                MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Text header = dialog.transform.Find("Header").GetComponent<Text>(); //标头
            header.text = Localization.L.GetString("人生");
            Transform content = dialog.transform.Find("Content");
            Text textComponent = content.Find("Text").GetComponent<Text>(); //文本
            // Both branches reuse the prefab's own Option button as the first choice.
            Transform optionContainer = dialog.transform.Find("OptionContainer");
            if (person.IsMe())
            {
                #region 我被通知死亡
                
                Text t = dialog.transform.Find("Title").GetComponent<Text>();
                t.text = string.IsNullOrEmpty(title)?Localization.L.GetString("死亡通知书"):title;

                // reason is compared with the localized natural-death text, so the shorter wording
                // applies only when callers pass that localized string.
                if (reason==Localization.L.GetString("自然死亡"))
                {
                    textComponent.text = string.IsNullOrEmpty(body)?Utility.Text.Format(Localization.L.GetString("你去世了，享年{0}岁"), person.Age):body;
                }
                else
                {
                    textComponent.text = string.IsNullOrEmpty(body)?Utility.Text.Format(Localization.L.GetString("你因{0}去世了，享年{1}岁"), reason,person.Age):body;
                }

                // Built before the status switch and the save. GenerateTombInfo reads Me's current
                // stats and also writes the record through LocalSave.
                TombInfo info = GenerateTombInfo(person, reason); //生成墓碑信息
                
                Status status = MonoSingleton<Status>.Instance();
                status.SwitchLifeStatues(LifeStatus.Death);

                // The save runs with the life status already switched to Death.
                MonoSingleton<GameCanvas>.Instance().Save();
                // The JSON copy of the tomb record is kept on UserInfo, separately from the
                // instance captured by the button below.
                Singleton<UserInfo>.Instance.TemInfo = JsonUtility.ToJson(info); //存储墓碑信息
                Debug.Log("kkkkk"+Singleton<UserInfo>.Instance.TemInfo);
                Button button = optionContainer.Find("Option").GetComponent<Button>();
                button.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("确定");
                // Confirming closes the obituary, shows the died panel with the same TombInfo, and
                // then opens the upload prompt through PostSave. That prompt is queued, so it
                // follows any dialogs already waiting.
                button.onClick.AddListener(() =>
                {

                    GameObject.Destroy(dialog);
                    MonoSingleton<GameCanvas>.Instance().DeathPanel.ShowDiedPanel(info, false); //展示墓碑信息
                    PostSave(info,person,reason);
                }); //展示墓碑信息
                #endregion
            }
            else
            {
                #region NPC被通知死亡
                // The happiness penalty applies as soon as the dialog is built, whichever button
                // is pressed later.
                Singleton<UserInfo>.Instance.UpdateHappiness(-50);
                Text t = dialog.transform.Find("Title").GetComponent<Text>();
                t.text = Localization.L.GetString("噩耗");
                
                if (reason==Localization.L.GetString("自然死亡"))
                {
                    textComponent.text = Utility.Text.Format(Localization.L.GetString("你的{0}去世了，享年{1}岁"),person.Appellation,
                        person.Age);    
                }
                else
                {
                    textComponent.text = Utility.Text.Format(Localization.L.GetString("你的{0}因{1}去世了，享年{2}岁"),person.Appellation, reason,
                        person.Age);    
                }
               
                // Attending writes two history entries and may then pay an inheritance before the
                // dialog closes.
                Button button = optionContainer.Find("Option").GetComponent<Button>();
                button.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("参加葬礼");
                
                button.onClick.AddListener(() =>
                {
                    //写入历史记录
                    MonoSingleton<HistoryRecord>.Instance().Append(Utility.Text.Format(Localization.L.GetString("我的{0}去世了，享年{1}岁"),person.Appellation, person.Age));
                    MonoSingleton<HistoryRecord>.Instance().Append(Utility.Text.Format(Localization.L.GetString("我参加了{0}的葬礼"),person.Appellation));
                    //继承
                    if (Singleton<UserInfo>.Instance.Me.Father == person.InstanceID ||
                        Singleton<UserInfo>.Instance.Me.Mother == person.InstanceID)
                    {
                        //查看父母的死活
                        Person father = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Father);
                        // Both parents are fetched because payment waits until neither counts as
                        // alive, not just the one being buried.
                        Person mother = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Mother);
                        
                        //如果都死了
                        if (father ==null ||father.LifeStatus == LifeStatus.Death)
                        {
                            // Example: a father who died earlier holding 5000 was not paid out
                            // while the mother lived. Once the mother, holding 3000, also reads as
                            // dead here, the sum is 8000 and both balances are set to 0.
                            if (mother ==null || mother.LifeStatus == LifeStatus.Death)
                            {
                                // A missing parent record counts as dead and leaves nothing.
                                int sum = (father?.Money ?? 0) + (mother?.Money ?? 0); //统计金额
                                // Reached only while the estate is not yet paid; the combined money
                                // is added to the player, shown in a queued result popup and
                                // written to the history record, and is then gone, so the second
                                // funeral of a year pays nothing.
                                if (sum > 0)
                                {
                                    ShowResultDialog(Localization.L.GetString("继承遗产"),
                                        Utility.Text.Format(Localization.L.GetString("你继承了你{0}的一笔遗产，共计{1}元"),person.Appellation, Utility.Text.FormatNumber(sum)),
                                        Display.AddLast);
                                    MonoSingleton<HistoryRecord>.Instance().Append(Utility.Text.Format(Localization.L.GetString("我继承了我{0}的一笔遗产，共计{1}元"),person.Appellation, Utility.Text.FormatNumber(sum)));
                                    Singleton<UserInfo>.Instance.UpdateMoney(sum); //加钱
                                    // Either parent may be a null lookup at this point, hence the
                                    // separate guards.
                                    if (father != null)
                                    {
                                        father.Money = 0;
                                    }
                                    if (mother != null)
                                    {
                                        mother.Money = 0;
                                    }
                                }
                               
                            }                         
                        }

                    }
                    //如果是最后的情人
                    else if (Singleton<UserInfo>.Instance.Me.Lover == person.InstanceID)
                    {
                        // Reached only when the person is not a parent but matches Me.Lover.
                        Person lover = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Lover);
                        // The appellation is matched against the raw wife and husband strings, not
                        // localized ones. Any other partner title inherits nothing, and the
                        // lover's Money is credited as it stands.
                        if (lover.Appellation=="妻子"||lover.Appellation=="丈夫")
                        {
                            ShowResultDialog(Localization.L.GetString("继承遗产"),
                                Utility.Text.Format(Localization.L.GetString("你继承了你{0}的一笔遗产，共计{1}元"),person.Appellation, Utility.Text.FormatNumber(lover.Money)),
                                Display.AddLast);
                            MonoSingleton<HistoryRecord>.Instance().Append(Utility.Text.Format(Localization.L.GetString("我继承了我{0}的一笔遗产，共计{1}元"),person.Appellation, Utility.Text.FormatNumber(lover.Money)));
                            Singleton<UserInfo>.Instance.UpdateMoney(lover.Money); //加钱
                        }
                    }
                    
                    // Destroying the dialog is what lets Update drop it from the queue and
                    // activate the next one.
                    GameObject.Destroy(dialog);
                });

                // A second option is instantiated beside the prefab's own button.
                Button button2 = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Option,optionContainer);
                button2.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("拒绝参加");
                button2.onClick.AddListener(() =>
                {
                    // Refusing costs 30 Moral and 30 EQ, on top of the happiness penalty already
                    // applied.
                    Singleton<UserInfo>.Instance.UpdateMoral(-30);
                    Singleton<UserInfo>.Instance.UpdateEQ(-30);
                    //写入历史记录
                    MonoSingleton<HistoryRecord>.Instance().Append(Utility.Text.Format(Localization.L.GetString("我的{0}去世了，享年{1}岁"),person.Appellation, person.Age));
                    MonoSingleton<HistoryRecord>.Instance().Append(Utility.Text.Format(Localization.L.GetString("我没有参加{0}的葬礼"),person.Appellation));
                    GameObject.Destroy(dialog);
                });
                #endregion
               
            }
            // Queued last, so dialogs already waiting are answered first.
            AddLast(dialog, AnimType.Scale);
        }


        /// <summary>
        /// Prepares the tomb record for upload and asks for a save name. The form is filled now,
        /// but SaveName is added and the upload started only when the player confirms a non-empty
        /// name. Cancelling discards the form. The prompt is queued like the other dialogs.
        /// </summary>
        public void PostSave(TombInfo info,Person person,string reason)
        {
            WWWForm wwwF = new WWWForm();
            wwwF.AddField("Name", info.Name);
            wwwF.AddField("ID", info.ID);
            wwwF.AddField("DeadAge", info.DeadAge);
            wwwF.AddField("DeadTime", info.DeadTime);
            wwwF.AddField("Worth", info.Worth.ToString());
            wwwF.AddField("Residence", info.Residence);
            wwwF.AddField("Cancer", info.Cancer);
            wwwF.AddField("Education", info.Education);
            wwwF.AddField("Lovers", info.Lovers);
            wwwF.AddField("Childrens", info.Childrens);
            wwwF.AddField("GrandChildrens", info.GrandChildrens);
            wwwF.AddField("Prisons", info.Prisons);
            wwwF.AddField("HappinessAmount", info.HappinessAmount.ToString());
            wwwF.AddField("KarmaAmount", info.KarmaAmount.ToString());
            wwwF.AddField("Family", info.Family);
            wwwF.AddField("Evaliate", info.Evaliate);
            // History entries are joined into one field with ? as the separator, so [a, b] is sent
            // as a?b.
            wwwF.AddField("HistoryRecord", string.Join("?", info.HistoryRecord));
            wwwF.AddField("Sweeters", info.Sweeters.ToString());
            wwwF.AddField("HookTime",info.HookTime);
            // Application.version is the app version string set in the player settings.
            wwwF.AddField("VersionNumber",Application.version);
            wwwF.AddField("DeadImageId",info.DeadImageId.ToString());
            GameObject dialog = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogNoDestroy,
                MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Text header = dialog.transform.Find("Header").GetComponent<Text>(); //标头
            header.text = Localization.L.GetString("通知");
            Text t = dialog.transform.Find("Title").GetComponent<Text>();
            t.text = Localization.L.GetString("上传存档");
            Transform content = dialog.transform.Find("Content");
            Text textComponent = content.Find("Text").GetComponent<Text>(); //文本
            textComponent.text = Localization.L.GetString("请输入存档名：");
            Transform optionContainer = dialog.transform.Find("OptionContainer");
            InputField nameInputField =GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().InputField, optionContainer);
            // The field is prefilled with the last name used, and a confirmed name becomes the new
            // default.
            nameInputField.text = Singleton<PlayerGuid>.Instance.DefaultName;
            var option = optionContainer.Find("Option").gameObject; //确定选项
            // The prefab's own option is hidden and replaced by instantiated buttons, so the
            // visible buttons come after the input field among the container's children.
            option.SetActive(false);
            Button button = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Option, optionContainer);
            button.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("确定");
            button.onClick.AddListener(() =>
            {
                // An empty name shows an immediate error over the prompt and leaves the prompt
                // open for another try.
                if (string.IsNullOrEmpty(nameInputField.text))
                {
                    ShowResultDialog(Localization.L.GetString("抱歉"), Localization.L.GetString("存档名不能为空"), Display.Immediately);
                    return;
                }
                info.SaveName = nameInputField.text;
                Singleton<PlayerGuid>.Instance.DefaultName = nameInputField.text;
                Debug.Log("info.savename:"+info.SaveName);
                wwwF.AddField("SaveName",info.SaveName);
                // The coroutine runs on this Dialog component, so it keeps going after the prompt
                // is destroyed on the next line.
                StartCoroutine(PostInfo(wwwF));
                GameObject.Destroy(dialog);
            });
            Button button2 = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Option, optionContainer);
            button2.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("取消");
            button2.onClick.AddListener(() =>
            {
                GameObject.Destroy(dialog);
            });
            AddLast(dialog, AnimType.Scale);
        }

        /// <summary>
        /// Posts the form and only logs the outcome; nothing is retried or shown to the player.
        /// </summary>
        IEnumerator PostInfo(WWWForm wwwF)
        {
            WWW www=new WWW("http://saves.example:4399/loadin",wwwF);
            // Yielding a WWW suspends the coroutine until the request finishes.
            yield return www;
            if (www.error != null)
            {
                Debug.Log("error:" + www.error);
            }
            else if (www.isDone)
            {
                Debug.Log("已发送");
            }
            else
            {
                Debug.Log("未发送完成");
            }
        }


        /// <summary>
        /// 展示出生对话框
        /// </summary>
        /// <param name="person"></param>
        /// <param name="header"></param>
        /// <param name="body"></param>
        public void ShowBornDialog(Person person, string header, string body)
        {
            // Asks the player to name a newborn and shows its starting stats. The text field
            // starts with person.FirstName, seven EasySlider bars show the stats, and the chosen
            // name is applied only when the button is pressed.
            GameObject dialog = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogNoDestroy,
                MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Text dialogHeader = dialog.transform.Find("Header").GetComponent<Text>(); //标头
            dialogHeader.text = Localization.L.GetString("家庭");
            Text title = dialog.transform.Find("Title").GetComponent<Text>();
            title.text = header;
            Transform content = dialog.transform.Find("Content");
            Text textComponent = content.Find("Text").GetComponent<Text>(); //文本
            textComponent.text = body;
            Transform optionContainer = dialog.transform.Find("OptionContainer");

            //取名
            InputField nameInputField =
                GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().InputField, optionContainer);
            nameInputField.text = person.FirstName;
            //心情
            GameObject sliderOne =
                GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().EasySlider, optionContainer);
            // Each fill is the stat divided by 100f, so a Happiness of 75 fills 0.75 of the bar.
            sliderOne.transform.Find("Frame/Image").GetComponent<Image>().fillAmount = person.Happiness / 100f;
            sliderOne.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("心情");
            
            //健康
            GameObject sliderTwo =
                GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().EasySlider, optionContainer);
            sliderTwo.transform.Find("Frame/Image").GetComponent<Image>().fillAmount = person.Health / 100f;
            sliderTwo.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("健康");
            
            //魅力
            GameObject sliderThree =
                GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().EasySlider, optionContainer);
            sliderThree.transform.Find("Frame/Image").GetComponent<Image>().fillAmount = person.Looks / 100f;
            sliderThree.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("魅力");
            
            //智商
            GameObject sliderFour =
                GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().EasySlider, optionContainer);
            sliderFour.transform.Find("Frame/Image").GetComponent<Image>().fillAmount = person.Iq / 100f;
            sliderFour.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("智商");
            
            //情商
            GameObject sliderFive =
                GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().EasySlider, optionContainer);
            sliderFive.transform.Find("Frame/Image").GetComponent<Image>().fillAmount = person.Eq / 100f;
            sliderFive.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("情商");
            
            //道德
            GameObject sliderSix =
                GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().EasySlider, optionContainer);
            sliderSix.transform.Find("Frame/Image").GetComponent<Image>().fillAmount = person.Moral / 100f;
            sliderSix.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("道德");
            
            //关系
            GameObject sliderSeven =
                GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().EasySlider, optionContainer);
            sliderSeven.transform.Find("Frame/Image").GetComponent<Image>().fillAmount = person.Relationship / 100f;
            sliderSeven.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("关系");

            Button button = optionContainer.transform.Find("Option").GetComponent<Button>();
            // childCount is one past the last index, which moves the prefab's button to the end,
            // below the input field and the sliders.
            button.transform.SetSiblingIndex(optionContainer.childCount);
            button.transform.Find("Text").GetComponent<Text>().text = Localization.L.GetString("决定好了");
            button.onClick.AddListener(() =>
            {
                person.FirstName = nameInputField.text;
                // The gender word and person.Name fill the two slots of the history template,
                // after FirstName has been updated.
                MonoSingleton<HistoryRecord>.Instance().Append(Localization.L.GetString("我的孩子顺利诞生了，是个{0}孩，我们决定给孩子取名{1}！"),
                    person.Gender == Gender.Female ? "女" : "男", person.Name);
                GameObject.Destroy(dialog);
            });
            // Queued like the other family and death dialogs.
            AddLast(dialog, AnimType.Scale);
        }

        /// <summary>
        /// 展示余额不足
        /// </summary>
        public void ShowNoMoneyDialog()
        {
            
            // Shown at once rather than queued, so it appears without waiting for any dialogs
            // already in the queue.
            ShowResultDialog(Localization.L.GetString("啊哦"),"你所拥有的钱不足以支付费用",Display.Immediately);
            
        }

        /// <summary>
        /// Asks for confirmation and runs the matching callback before closing. It is never queued:
        /// it is activated immediately from the CustomDialog prefab. Either callback may be null,
        /// in which case its button only closes the dialog. confirmText and cancelText are passed
        /// through Localization as keys.
        /// </summary>
        public void ShowConfirmDialog(string title, string content,UnityEngine.Events.UnityAction confirmAction=null,UnityEngine.Events.UnityAction cancelAction=null
            ,string confirmText="确定", string cancelText="我再想想",DialogObj parentDialog=null)
        {
            GameObject customDialog =  GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialog,MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Transform dialog = customDialog.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = Localization.L.GetString("通知");
            dialog.Find("Title").GetComponent<Text>().text = title;
            Transform contentTransform = dialog.Find("Content");
            Text t = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Text,contentTransform);
            t.text = content;
            Transform optionContainer = dialog.Find("OptionContainer");

            Button confirmButton = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Option,optionContainer);
            confirmButton.transform.Find("Text").GetComponent<Text>().text =  Localization.L.GetString(confirmText);
            confirmButton.onClick.AddListener(() =>
            {
                confirmAction?.Invoke();
                GameObject.Destroy(customDialog);
            });
            Button cancelButton = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Option,optionContainer);
            cancelButton.transform.Find("Text").GetComponent<Text>().text =  Localization.L.GetString(cancelText);
            cancelButton.onClick.AddListener(() =>
            {
                cancelAction?.Invoke();
                GameObject.Destroy(customDialog);
            });
            customDialog.SetActive(true);
            Anim.DialogAnim(customDialog,AnimType.Scale,0.2f);
        }

        /// <summary>
        /// 生成墓碑信息
        /// </summary>
        /// <param name="person">遗体</param>
        /// <param name="reason">死因</param>
        public TombInfo GenerateTombInfo(Person person, string reason)
        {
            // Assembles the record shown on the tombstone and uploaded later, and saves it locally
            // before returning. Most figures come from UserInfo and its Me. Name and DeadAge come
            // from person.
            string job=string.Empty;
            string career=string.Empty;
            
            // A Job takes precedence over a MilitaryRank when both are set. Only when neither has
            // a value is the player treated as never having worked.
            if (!Singleton<UserInfo>.Instance.Me.Job.HasValue&&!Singleton<UserInfo>.Instance.Me.MilitaryRank.HasValue) //如果从未工作过
            {
                job = "并未参与工作";
                career =Localization.L.GetString("无");
            }
            else if (Singleton<UserInfo>.Instance.Me.Job.HasValue) //工作过
            {
                // The job phrase joins the company name and the job title. career keeps the title
                // alone and is stored in the Cancer field.
                job= Utility.Text.Format(Localization.L.GetString("在{0}岗位上工作了"),Singleton<UserInfo>.Instance.Me.Company+Singleton<Database>.Instance.GetDatabase<CompanyDatabase>()?.GetJob(Singleton<UserInfo>.Instance.Me.Job).Name);
                career =Singleton<Database>.Instance.GetDatabase<CompanyDatabase>()?.GetJob(Singleton<UserInfo>.Instance.Me.Job).Name;
            }
            else if (Singleton<UserInfo>.Instance.Me.MilitaryRank.HasValue)
            {
                // Military service is described as the branch name plus the rank name, and the
                // rank name alone becomes the career.
                job=Utility.Text.Format(Localization.L.GetString("在{0}岗位上工作了"),Singleton<Database>.Instance.GetDatabase<MilitaryDatabase>().GetMilitary(Singleton<UserInfo>.Instance.Me.Military).Name+Singleton<Database>.Instance.GetDatabase<MilitaryDatabase>().GetMilitary(Singleton<UserInfo>.Instance.Me.Military).GetMilitaryRank(Singleton<UserInfo>.Instance.Me.MilitaryRank).Name);
                career = Singleton<Database>.Instance.GetDatabase<MilitaryDatabase>().GetMilitary(Singleton<UserInfo>.Instance.Me.Military).GetMilitaryRank(Singleton<UserInfo>.Instance.Me.MilitaryRank).Name;
            }

            TombInfo info = new TombInfo()
            {
                DeadImageId=Singleton<UserInfo>.Instance.Me.Avatar.InstanceID,
                Name = person.Name,
                ID = Singleton<PlayerGuid>.Instance.PlayerId.ToString(),
                DeadAge = person.Age,
                HistoryRecord =Singleton<UserInfo>.Instance.Records,
                DeadTime = Utility.Text.Format("死亡时间：{0}年{1}月{2}日", DateTime.Now.Year, DateTime.Now.Month,
                    DateTime.Now.Day),
                Worth =Singleton<UserInfo>.Instance.Money,
                Residence = Singleton<UserInfo>.Instance.Me.Country + " " + Singleton<UserInfo>.Instance.Me.City,
                Cancer=career,
            };
            
            string education = string.Empty;
            string major = string.Empty;
            // The age checks run in order. At Age 10 the middle-school texts apply whatever
            // University holds. At Age 20 with no University, the high-school and self-taught
            // texts apply.
            if (Singleton<UserInfo>.Instance.Me.Age < 6)
            {
                education = Localization.L.GetString(string.Empty);
                major = Localization.L.GetString(string.Empty);
            }
            else if (Singleton<UserInfo>.Instance.Me.Age < 16)
            {
                education = Localization.L.GetString("中学");
                major = Localization.L.GetString("学习基础知识");
            }
            else if (Singleton<UserInfo>.Instance.Me.University == null)
            {
                education = Localization.L.GetString("高中");
                major = Localization.L.GetString("自学成才");
            }
            else
            {
                // Both the database lookup and the university lookup are null-conditional, so
                // education ends up null if either returns nothing.
                education=Singleton<Database>.Instance.GetDatabase<UniversityDatabase>()?.GetUniversity(Singleton<UserInfo>.Instance.Me.University)?.Name;
                major = Localization.L.GetString("学习")+Singleton<UserInfo>.Instance.Majorname;
            }

            info.Education = education;
            info.Lovers = Singleton<UserInfo>.Instance.Lovers;
            info.Childrens = Singleton<UserInfo>.Instance.Childrens;
            info.GrandChildrens = Singleton<UserInfo>.Instance.GrandChildrens;
            info.Prisons = Singleton<UserInfo>.Instance.AllPrisonYears;
            // Happiness and Moral are stored as fractions; for example, a Moral of 40 becomes 0.4.
            info.HappinessAmount = Singleton<UserInfo>.Instance.Me.Happiness / 100f;
            info.KarmaAmount = Singleton<UserInfo>.Instance.Me.Moral / 100f;
            // child starts as a blank Person and is replaced by the first ID the Children
            // collection yields. The loop breaks after that single lookup.
            Person child=new Person();
            if (Singleton<UserInfo>.Instance.Me.Children!=null)
            {
                foreach (var id in Singleton<UserInfo>.Instance.Me.Children)
                {
                   child =Singleton<PersonCollection>.Instance.FindPerson(id);
                   break;
                }
            }
            
            // The funeral host is the funeral-home emcee when Children is null or empty, and
            // otherwise the first child's name.
            info.Family = Utility.Text.Format(
                Localization.L.GetString("{0}因{1}去世，享年{2}岁，他的葬礼由{3}主持"),
                Singleton<UserInfo>.Instance.Me.Name, reason, person.Age,(Singleton<UserInfo>.Instance.Me.Children?.Count ?? 0)==0?"殡仪馆司仪":child.Name);

            string life = string.Empty;
            string tombstone = string.Empty;
            // In each list, the first Assessment whose conditions Me satisfies wins, so list order
            // sets priority. With no database or no match, the text stays empty.
            LifeAssessmentDatabase database = Singleton<Database>.Instance.GetDatabase<LifeAssessmentDatabase>();
            if (database!=null)
            {
                Assessment[] tombs = database.LifeAssessments.ToArray();
                Assessment[] lifeprofiles = database.LifeProfile.ToArray();

                for (int i = 0; i < tombs.Length; i++)
                {
                    // A new Condition over Me is built for every candidate.
                    Condition condition = new Condition(Singleton<UserInfo>.Instance.Me);
                    if (condition.CheckConditions(tombs[i].AssessmentConditions))
                    {
                        tombstone = tombs[i].Content;
                        break;
                    }
                }

                for (int i = 0; i < lifeprofiles.Length; i++)
                {
                    Condition condition = new Condition(Singleton<UserInfo>.Instance.Me);
                    if (condition.CheckConditions(lifeprofiles[i].AssessmentConditions))
                    {
                        life = lifeprofiles[i].Content;
                        break;
                    }
                }
            }
            // The eleven slots are: name, life profile, gender noun, pronoun, education, major,
            // job phrase, years worked, name again, pronoun again and tombstone text. Years worked
            // shows as, for example, 12年 only when JobTime is above 0, and is empty otherwise.
            info.Evaliate = Utility.Text.Format(Localization.L.GetString("{0}是一个{1}的{2}，{3}在{4}{5}，{6}{7}{8}，{9}的朋友们认为{10}"),
                Singleton<UserInfo>.Instance.Me.Name,
                life, Singleton<UserInfo>.Instance.Me.Gender == Gender.Male ? Localization.L.GetString("男士") : "女士",
                Singleton<UserInfo>.Instance.Me.Gender == Gender.Male ? Localization.L.GetString("他") : Localization.L.GetString("她"), education,
                major, job,
                Singleton<UserInfo>.Instance.Me.JobTime>0?Utility.Text.Format(Localization.L.GetString("{0}年"), Singleton<UserInfo>.Instance.Me.JobTime):string.Empty, Singleton<UserInfo>.Instance.Me.Name,
                Singleton<UserInfo>.Instance.Me.Gender == Gender.Male ? Localization.L.GetString("他") : Localization.L.GetString("她"), tombstone);

            info.Sweeters = Singleton<UserInfo>.Instance.Sweeters;
            info.HookTime = Singleton<UserInfo>.Instance.HookTimes;

            
            // The local key joins the name, the age at death and the current time to the second
            // with &.
            LocalSave.SaveTombInfo(info.Name+"&"+info.DeadAge+"&"+Utility.Text.Format("{0}年{1}月{2}日{3}时{4}分{5}秒",DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,DateTime.Now.Hour,DateTime.Now.Minute,DateTime.Now.Second),info);
            return info;

        }


        /// <summary>
        /// 展示获得疾病
        /// </summary>
        /// <param name="sick"></param>
        public void ShowGetSickDialog(Sick sick,Display display=Display.AddLast)
        {
            // body stays empty for a Severity not listed below.
            string body=string.Empty;
            switch (sick.Severity)
            {
                case Severity.轻微疾病:
                    body = Localization.L.GetString("你得了{0}，感觉有些不舒服");
                    break;
                case Severity.轻度疾病:
                    body = Localization.L.GetString("你得了{0}，可能需要去医院看看");
                    break;
                case Severity.中度疾病:
                    body = Localization.L.GetString("你得了{0}，现在感觉很难受");
                    break;
                case Severity.重大疾病:
                    body = Localization.L.GetString("你得了{0}，得赶紧去医院！");
                    break;
                case Severity.绝症:
                    body = Localization.L.GetString("天哪！你居然得了{0}！");
                    break;
            }
            GameObject customDialog =  GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy,MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Transform dialog = customDialog.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = Localization.L.GetString("疾病");
            // The title shows the Severity enum name itself.
            dialog.Find("Title").GetComponent<Text>().text = sick.Severity.ToString();
            Transform content = dialog.Find("Content");
            // When present, the icon is added to Content before the text line.
            if (sick.Icon!=null)
            {
                Image image = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Image,content);
                image.sprite = sick.Icon;
            }
            Text t = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Text,content);
            t.text = Utility.Text.Format(body,sick.Name);
            // Display works as in ShowResultDialog: AddLast queues the dialog, and anything else
            // activates it at once.
            if (display==Display.AddLast)
            {
                AddLast(customDialog, AnimType.Scale);
            }
            else
            {
                customDialog.SetActive(true);
                Anim.DialogAnim(customDialog, AnimType.Scale, 0.2f);
            }
        }
        
        
        /// <summary>
        /// 展示染上瘾
        /// </summary>
        /// <param name="addiction"></param>
        public void ShowGetAddicationDialog(Addiction addiction,Display display=Display.AddLast)
        {
            // Shows a new addiction with its name as title and an optional icon. It is queued or
            // shown at once depending on display, as for illnesses.
            GameObject customDialog =  GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy,MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Transform dialog = customDialog.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = Localization.L.GetString("瘾");
            dialog.Find("Title").GetComponent<Text>().text = addiction.Name;
            Transform content = dialog.Find("Content");
            if (addiction.Icon!=null)
            {
                Image image = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Image,content);
                image.sprite = addiction.Icon;
            }
            Text t = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Text,content);
            t.text = Utility.Text.Format(Localization.L.GetString("你染上了{0}"),addiction.Name);
            if (display==Display.AddLast)
            {
                AddLast(customDialog, AnimType.Scale);
            }
            else
            {
                customDialog.SetActive(true);
                Anim.DialogAnim(customDialog, AnimType.Scale, 0.2f);
            }
        }


        /// <summary>
        /// Always shown at once. The second Text line holds reason, which defaults to an empty
        /// string and then adds a blank line.
        /// </summary>
        public void ShowLoanResultDialog(string header, string body, string reason = "")
        {
            GameObject customDialog =  GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialogTapDestroy,MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Transform dialog = customDialog.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = Localization.L.GetString("通知");
            dialog.Find("Title").GetComponent<Text>().text = header;
            Transform content = dialog.Find("Content");
            Text t = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Text,content);
            t.text = body;
            Text t2 = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Text,content);
            t2.text = reason;
            customDialog.SetActive(true);
            Anim.DialogAnim(customDialog,AnimType.Scale,0.2f);
        }


        /// <summary>
        /// Asks the player to pay a child's full university tuition, using the CustomDialog prefab.
        /// The dialog is queued rather than shown at once.
        /// </summary>
        public void ShowPayTuitionForChildren(Person child, University university,string major)
        {
            GameObject customDialog =  GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().CustomDialog,MonoSingleton<GameCanvas>.Instance().DialogContainer);
            Transform dialog = customDialog.transform.Find("Dialog");
            dialog.Find("Header").GetComponent<Text>().text = Localization.L.GetString("孩子");
            dialog.Find("Title").GetComponent<Text>().text = Localization.L.GetString("大学学费");
            Transform content = dialog.Find("Content");
            Text t = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Text,content);
            // The total is AnnualTuition times Years; for example, 20000 a year for 4 years shows
            // 80000 with the ¥ prefix. Confirming deducts the same product.
            t.text = Utility.Text.Format(Localization.L.GetString("你的{0}{1}希望你帮{2}支付{3}{4}学费，总共{5}"),
                child.Appellation,
                child.Name,
                child.Gender==Gender.Female?Localization.L.GetString("她"):Localization.L.GetString("他"),
                university.Name,
                major,
                Utility.Text.FormatNumber("¥{0}",university.AnnualTuition*university.Years));
            Transform optionContainer = dialog.Find("OptionContainer");

            Button confirmButton = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Option,optionContainer);
            confirmButton.transform.Find("Text").GetComponent<Text>().text =  Utility.Text.Format(Localization.L.GetString("帮{0}付学费"),child.Gender==Gender.Female?Localization.L.GetString("她"):Localization.L.GetString("他"));
            confirmButton.onClick.AddListener(() =>
            {
                Singleton<UserInfo>.Instance.UpdateMoney(-university.AnnualTuition*university.Years);
                MonoSingleton<HistoryRecord>.Instance().Append(Localization.L.GetString("我帮我的{0}{1}支付了大学学费"), child.Appellation, child.Name);
                GameObject.Destroy(customDialog);
            });
            Button cancelButton = GameObject.Instantiate(MonoSingleton<GameCanvas>.Instance().Option,optionContainer);
            cancelButton.transform.Find("Text").GetComponent<Text>().text =  Localization.L.GetString("拒绝支付学费");
            cancelButton.onClick.AddListener(() =>
            {
                child.Relationship-=20;
                // Refusing lowers Relationship by 20 and then clamps it into 0..100, so a
                // Relationship of 15 becomes 0.
                child.Relationship = Utility.Math.MinMaxControl(child.Relationship, 0, 100);
                GameObject.Destroy(customDialog);
            });
            AddLast(customDialog, AnimType.Scale);
        }
        
        
    }
}
