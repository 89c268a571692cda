/*
 * Runs a wheel-spin betting screen. The player picks a number with the chip buttons or the text
 * field and sets a stake with a scrollbar and input field, bounded by a balance read from
 * CommonRoulette.totalDollar. Pressing Spin hands control to the loaded WheelHandler. When the
 * spin ends, the handler shows a reward, raises ZoneLevel, loads the next wheel, settles the
 * balance and posts the bet to a server. The stake range (Min, Max, _cur), the stake
 * countChipsHalf, betNumber, selectNumber and the balance label textCountChips are shared by most
 * methods. Awake sets Instance, Start wires listeners and loads the first wheel, and OnEnable or
 * Open sets the stake range.
 */
using System.Collections.Generic;
using UnityEngine;
using Color = System.Drawing.Color;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using WheelOfFortune.Wheel;
using WheelOfFortune.Manager;
using WheelOfFortune.Model;
using DG.Tweening;
using System.Collections;
using TMPro;
using System;
using System.Threading.Tasks;

namespace WheelOfFortune.Handler
{
    public class GameHandler : MonoBehaviour
    {
        [Header("Zone Section")]
        public int ZoneLevel = 1;
        private int minZone = 1;
        public static GameHandler Instance;
        public GameObject ZonePrefab, ZoneContainer;
        public Sprite GreenZone;
        /// <summary>
        /// X target for the next zone-strip slide, moved left by zoneStep after each slide: -140,
        /// then -280, then -420.
        /// </summary>
        private float nextTargetRectX = -140f, zoneStep = 140f;
        /// <summary>
        /// Divisors for wheel choice in SetWheelHandler: a multiple of 10 uses prefab 2, a multiple
        /// of 5 (or level 1) uses prefab 1, and any other level uses prefab 0.
        /// </summary>
        private int safeZone = 5, superZone = 10;

        public bool ZoneAnimation;

        public GameObject RewardContainer;
        [Header("Reward Section")]
        private List<Reward> gainedRewards = new List<Reward>();
        /// <summary>
        /// Text of the newest reward object, set in RewardCompleted and written once by
        /// TextAnimation.
        /// </summary>
        private Text animatedText;
        private int targetrewardText;
        /// <summary>
        /// One-shot flag: RewardCompleted sets it and TextAnimation clears it after writing, so
        /// each reward produces a single text update.
        /// </summary>
        private bool textAnimationActive;
        /// <summary>
        /// Start delay for InvokeRepeating. It is never assigned, so it stays 0 and the first call
        /// happens at once.
        /// </summary>
        float textAnimationTime;

        int zoneRangeStep = 10, textStep = 10;
        /// <summary>
        /// Repeat interval in seconds for the TextAnimation InvokeRepeating call.
        /// </summary>
        float textAnimationRate = 0.000015f;

        [Header("Wheel Section")]
        private WheelHandler wheelHandler;

        [SerializeField]
        private Transform wheelPanel;
        /// <summary>
        /// Wheels spawned by WheelPrefabCompleted, all destroyed before the next wheel is loaded.
        /// </summary>
        private List<GameObject> instantiatedWheels = new List<GameObject>();

        public RectTransform IndicatorPosition;

        [Header("Buttons Section")]
        [SerializeField] Button spinButton;
        [SerializeField] Button collectButton;
        [SerializeField] Button collectPopUpCollectButton;
        [SerializeField] Button collectPopUpGoBackButton;
        [SerializeField] Button soundButton;
        /// <summary>
        /// Both hold chip values (1, 2, 5, 10, 20, 40, 100), not positions. The old value tells
        /// setCancelButtonIma which button to restore.
        /// </summary>
        private int buttonOldIndex=1;
        private int buttonSelectIndex=1;

        /// <summary>
        /// Upper bound for a typed or clicked chip value; anything above it is refused with an
        /// "insufficient" message.
        /// </summary>
        private int chipsNumberMax = 101;
        private int chipsNumber = 1;



        [Header("Bomb Section")]
        public GameObject BombPopUp;
        public Button PopUpRestartButton;

        [Header("Collect Section")]
        public GameObject CollectPopUp;

        [Header("Sound Button Section")]
        [SerializeField]
        private Text localizeSoundText;
        [SerializeField]
        private Text soundPropertyText;
        public string LocalizeSound;
        public Sprite newBackgroundSprite; // 新的背景图片
        public Sprite oldBackgroundSprite; // 记录原来的图片
        Button currentButton;

        public Button chips1Button;  // Reference to the button whose background you want to change
        public Button chips2Button;
        public Button chips5Button;
        public Button chips10Button;
        public Button chips20Button;
        public Button chips50Button;
        public Button chips100Button;
        public Text betOnNumbersText;
        public InputField txtChipsNumber;
        public Text chipsInfo;

        [SerializeField] private Scrollbar _scrollBar;
        [SerializeField] private InputField _inputField;
        /// <summary>
        /// Current stake, kept within Min..Max and rounded to two places by SetValue.
        /// </summary>
        public float Value => _cur;
        /// <summary>
        /// Stake range set by ChipsNumberInit; Max is the balance the stake is drawn from.
        /// </summary>
        private float Min { get; set; }
        private float Max { get; set; }
        public int DecimalPlaceCnt { get; set; }
        private float _cur;

        /// <summary>
        /// Wheel result (the landed segment's RewardCount), compared with betNumber to decide a
        /// win.
        /// </summary>
        private int selectNumber = 1;
        private int betNumber = 1;
        /// <summary>
        /// Current stake amount. SetValue keeps it equal to Value, and setChipsInfo lowers it to
        /// the balance when the balance is smaller.
        /// </summary>
        private float countChipsHalf = 1;

        private float betChipsCount = 1f;
        public Sprite spriteMoves;
        public Text textCountChips;
        /// <summary>
        /// Balance parsed from CommonRoulette.totalDollar in OnEnable and Open.
        /// </summary>
        float countChips;
        private void Awake()
        {
            Debugger.Log("CollectHandler   Awake  ! ");
            // Only the first instance is stored; later instances leave Instance pointing at the
            // first.
            if (Instance == null)
            {
                Instance = this;
            }
        }
        void Start()
        {
            Debugger.Log("CollectHandler   Start  ! ");

            // The sound label only reflects the global AudioListener volume at start-up; nothing
            // here changes it later.
            if (AudioListener.volume == 0)
            {
                soundPropertyText.text = "Off";
            }
            else
            {
                soundPropertyText.text = "On";
            }

            // Listeners come before the wheel load so Spin is wired by the time
            // WheelPrefabCompleted shows the spin button.
            ButtonListeners();
            SetWheelHandler();
            txtChipsNumber.onEndEdit.AddListener(OnEndEdits);

            // TextAnimation runs repeatedly for the life of the object but writes to the screen
            // only when a reward has set textAnimationActive.
            InvokeRepeating(nameof(TextAnimation), this.textAnimationTime, this.textAnimationRate);



        }
        /// <summary>
        /// Re-enables the chip controls and rebuilds the stake range from the stored balance each
        /// time the object is enabled.
        /// </summary>
        private void OnEnable()
        {
            Debugger.Log("OnEnable 执行");
            this.setButtonInteractable(true);

            
       

            // float.Parse throws a FormatException if totalDollar is not numeric, which stops the
            // rest of this method.
            countChips = float.Parse(CommonRoulette.totalDollar);

            // A balance below 1 makes the whole balance the stake, for example "0.5" gives stake
            // 0.5 and a shown remainder of 0. Otherwise the stake keeps its previous value, 1 at
            // first.
            if (countChips < 1)
            {
                this.countChipsHalf = countChips;
                this.countChipsHalf = (float)Math.Round(this.countChipsHalf, 2);
            }
            Debugger.Log("OnEnable CollectHandler     ! countChips：" + countChips.ToString() + "  countChipsHalf:" + countChipsHalf.ToString());
            this.ChipsNumberInit(0f, countChips, countChipsHalf, 2);
        }

        /// <summary>
        /// Same set-up as OnEnable, except a balance below 1 stakes half of it: "0.8" gives stake
        /// 0.4 and range 0..0.8.
        /// </summary>
        public virtual async void Open(params object[] args)
        {
            Debugger.Log("Open 执行");

            countChips = float.Parse(CommonRoulette.totalDollar);

            if (countChips < 1)
            {
                // Half the balance, rounded to two places on the next line.
                this.countChipsHalf = countChips * 0.5f;
                this.countChipsHalf = (float)Math.Round(this.countChipsHalf, 2);
            }
            Debugger.Log("Open CollectHandler     ! countChips：" + countChips.ToString() + "  countChipsHalf:" + countChipsHalf.ToString());
            this.ChipsNumberInit(0f, countChips, countChipsHalf, 2);
        }

        void OnDestroy()
        {
            this.ChipsNumberDestroy();
        }

        private void OnInputEndEdit(string inputValue)
        {
            Debugger.Log("输入结束，输入的值为: " + inputValue);
        }

        /// <summary>
        /// Registers every button callback once. The chip lambdas pass the chip value that
        /// setGetButtonIma and setCancelButtonIma switch on.
        /// </summary>
        void ButtonListeners()
        {
            Debugger.Log("CollectHandler   ButtonListeners  start! ");
            spinButton.onClick.AddListener(SpinClick);
            collectButton.onClick.AddListener(CollectClick);
            collectPopUpCollectButton.onClick.AddListener(CollectPopUpCollectClick);
            collectPopUpGoBackButton.onClick.AddListener(CollectPopUpGoBackClick);
            PopUpRestartButton.onClick.AddListener(RestartClick);
            soundButton.onClick.AddListener(SoundClick);

            Debugger.Log("CollectHandler   ButtonListeners  ! chips1Button !");
            // 向 Button 添加点击事件，并传递参数
            chips1Button.onClick.AddListener(() => OnButtonClickWithParams(1));
            chips2Button.onClick.AddListener(() => OnButtonClickWithParams(2));
            chips5Button.onClick.AddListener(() => OnButtonClickWithParams(5));
            chips10Button.onClick.AddListener(() => OnButtonClickWithParams(10));
            chips20Button.onClick.AddListener(() => OnButtonClickWithParams(20));
            // The button named for 50 passes 40, and the 40 cases in the sprite switches map back
            // to this same button.
            chips50Button.onClick.AddListener(() => OnButtonClickWithParams(40));
            chips100Button.onClick.AddListener(() => OnButtonClickWithParams(100));


            Debugger.Log("CollectHandler   ButtonListeners  end! ");

        }

        /// <summary>
        /// Validates the typed chip count when editing ends. Non-integer text makes int.Parse
        /// throw, the empty catch swallows it, and no label or field changes.
        /// </summary>
        public void OnEndEdits(string er)
        {
            string a = this.txtChipsNumber.text;
            try
            {
                // Values above 101 and the exact string "0" both reset the field to "1". The check
                // is a string compare, so "00" falls through to the else branch.
                if (int.Parse(a) > chipsNumberMax)
                {
                    this.chipsInfo.text = "The quantity of chips is insufficient.";
                    this.txtChipsNumber.text = "1";

                }
                else if (a.Equals("0"))
                {
                    this.txtChipsNumber.text = "1";
                    this.chipsInfo.text = "The quantity of chips is insufficient.";

                }
                else
                {
                    this.chipsInfo.text = a + " chips ";
                }

                // Stores the parsed typed value, not the "1" the field may have just been reset
                // to.
                chipsNumber =int.Parse(a);

               



            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts the settled bet (chosen number, stake as "multiple", wheel result and
        /// CommonRoulette.gameUuid) as JSON, with user and session ids in both the query string and
        /// the body. The call blocks the calling thread until the response arrives, and the result
        /// is only logged.
        /// </summary>
        private void BetRoulette(string betNumber, string multiple, string selectNumber)
        {
            string apiAddress= "https://www.game.example/api/v1/roulette/game/roulette/bet?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
            
            
            string jsonContent = apiAddress;
            // Logs only the part of the URL before the session id.
            Debugger.Log("BetRoulette  jsonContent=========" + apiAddress.Substring(0, apiAddress.IndexOf("&sessionId=")));
            string result = string.Empty;

            Dictionary<string, string> data = new Dictionary<string, string>
        {

        { "userId", GameStart.CurrentUserId },
        { "sessionId", GameStart.SessionId },
        { "bet", betNumber },
        { "multiple", multiple },
        { "gameResult", selectNumber },
        { "gameUuid",CommonRoulette.gameUuid},

        };
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                // The logged copy drops sessionId; the body that is sent keeps it.
                Dictionary<string, string> logData = new Dictionary<string, string>(data);
                logData.Remove("sessionId");
                Debugger.Log("BetRoulette jsonContent=========" + Newtonsoft.Json.JsonConvert.SerializeObject(logData));

                var content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json");

                using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
                {

                    var response = client.PostAsync(jsonContent, content).GetAwaiter().GetResult();


                    // A non-success status leaves result empty; only network errors and
                    // cancellations are turned into text.
                    if (response.IsSuccessStatusCode)
                    {
                        result = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    }
                }
            }
            catch (System.Net.Http.HttpRequestException ex)
            {

                result = ex.ToString();
            }
            catch (TaskCanceledException ex)
            {
                result = ex.ToString();
            }

            Debugger.Log("update BetRoulette data result :" + result);
            
        }
        /// <summary>
        /// Parses the balance label and the input field, throwing on non-numeric text, then writes
        /// the current Value back into the field without raising onEndEdit.
        /// </summary>
        private void CheckValue()
        {
            var curValue = Mathf.Clamp(float.Parse(this.textCountChips.text.Replace("$", "").Replace(":","")), Min, Max);
            var curInputValue = Mathf.Clamp(float.Parse(this._inputField.text), Min, Max);

            this._inputField.SetTextWithoutNotify(Value.ToString());

        }
        
        /// <summary>
        /// Entry point for a spin. The outer test lets through a positive balance label or a
        /// positive stake, but the inner test still requires a positive stake, so a balance with a
        /// zero stake does nothing. With both at zero or below, the roulette UI closes and the
        /// carry-chips UI opens.
        /// </summary>
        private void SpinClick()
        {
            if (float.Parse(textCountChips.text.Replace("$", "").Replace(":", "")) > 0 || this.countChipsHalf > 0)
            {
                if (this.countChipsHalf > 0)
                {
                    Debugger.Log("CollectHandler   SpinClick  ! ");

                    // Chip controls stay locked from the spin until the end callback re-enables
                    // them 3 s after the wheel stops.
                    setButtonInteractable(false);

                    // Start and end callbacks are handed to the current wheelHandler on every
                    // click, before SpinWheel is called.
                    wheelHandler.SpinStartAction(() =>
                    {
                        Debugger.Log("Spin Started");
                        spinButton.gameObject.SetActive(false);
                    });

                    // Runs when the wheel stops. It records the result, starts the reward display,
                    // waits 3 s, moves to the next zone and loads its wheel, then settles the
                    // balance. In Unity the code after the await resumes on the main thread.
                    wheelHandler.SpinEndAction(async (wheelContent) =>
                    {
                        Debugger.Log("--------------------------------------------------------Spin Ended: " + wheelContent.Name + ", RewardCount: " + wheelContent.RewardCount.ToString() + "  Index:" + wheelContent.Index.ToString() + "  Weight" + wheelContent.Weight.ToString());
                        selectNumber = wheelContent.RewardCount;
                        StartCoroutine(AddReward(wheelContent.ContentIcon, wheelContent.RewardCount, wheelContent.Name));

                        await Task.Delay(3000);
                        ZoneLevel++;
                        // Destroys the spun wheel and starts loading the next. The spin button,
                        // hidden when the spin started, reappears only when the new wheel finishes
                        // loading.
                        SetWheelHandler();
                        this.setButtonInteractable(true);
                        this.setChipsInfo();
                    });

                    wheelHandler.SpinWheel();
                }
            }
            else
            {
                 MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIRoulette);
                 MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIRouletteCarryChips);
            }
        }

        /// <summary>
        /// Settles the finished spin. The balance label already shows the balance minus the stake.
        /// A win adds betNumber times the stake, so with balance 10, stake 2 (label 8), bet 5 and
        /// result 5, the new balance is 8 + 5 * 2 = 18; a loss leaves 8. The stake range is then
        /// rebuilt on the new balance and the bet is posted.
        /// </summary>
        private void setChipsInfo()
        {
            float countChipsValue =0f;
            // Taken before the stake can change below, so the posted "multiple" is the stake that
            // was actually played.
            string ratio = ((float)Math.Round(countChipsHalf, 2)).ToString();
            if (betNumber == selectNumber)
            {
                countChipsValue= float.Parse(textCountChips.text.Replace("$", "").Replace(":", ""))+this.betNumber* countChipsHalf;
                Debugger.Log("setChipsInfo   赢！ 总金额countChipsVlaue：" + countChipsValue.ToString());
            }
            else
            {
                countChipsValue = float.Parse(textCountChips.text.Replace("$", "").Replace(":", ""));
                Debugger.Log("setChipsInfo   输！ 总金额countChipsVlaue：" + countChipsValue.ToString());
            }
            if (countChipsValue > 0)
            {
                if (countChipsValue > countChipsHalf)
                {
                    Debugger.Log("setChipsInfo   ！countChipsValue >1  countChipsValue：" + countChipsValue.ToString() + "  countChipsHalf:" + countChipsHalf.ToString());
                    this.ChipsNumberInit(0f, countChipsValue, this.countChipsHalf, 2);
                }
                else if (countChipsValue <= countChipsHalf)
                {
                    this.countChipsHalf = countChipsValue;
                    countChipsValue = (float)Math.Round(countChipsValue, 2);
                    Debugger.Log("setChipsInfo   ！countChipsValue >1  countChipsValue：" + countChipsValue.ToString() + "  countChipsHalf:" + countChipsHalf.ToString());

                    this.ChipsNumberInit(0f, countChipsValue, this.countChipsHalf, 2);


                }
            }
            else
            {
                countChipsValue = 0;
                countChipsHalf = 0;

                Debugger.Log("setChipsInfo   ！countChipsValue <0  countChipsValue：" + countChipsValue.ToString() + "  countChipsHalf:" + countChipsHalf.ToString());
                this.ChipsNumberInit(0f, countChipsValue, this.countChipsHalf, 2);

                this._scrollBar.interactable = false;
                this._inputField.interactable = false;
            }

            Debugger.Log("ChipsNumberInit     setChipsInfo ! countChipsValue:" + countChipsValue + "  countChipsHalf:" + countChipsHalf);
            BetRoulette(this.betNumber.ToString(), ratio, this.selectNumber.ToString());
        }
        /// <summary>
        /// Locks or unlocks every chip button and both stake controls. The spin and collect buttons
        /// are not included.
        /// </summary>
        private void setButtonInteractable(bool flag)
        {
            this.chips1Button.interactable = flag;
            this.chips2Button.interactable = flag;
            this.chips5Button.interactable = flag;
            this.chips10Button.interactable = flag;
            this.chips20Button.interactable = flag;
            this.chips50Button.interactable = flag;
            this.chips100Button.interactable = flag;
            this._scrollBar.interactable = flag;
            this._inputField.interactable = flag;

        }
        private void CollectClick()
        {
            Debugger.Log("CollectHandler   CollectClick  ! ");
            CollectPopUp.SetActive(true);
        }

        /// <summary>
        /// Hands the reward list object itself (not a copy) to GainedRewardsHandler before the
        /// scene load replaces this one.
        /// </summary>
        private void CollectPopUpCollectClick()
        {
            Debugger.Log("CollectHandler   CollectPopUpCollectClick  ! ");
            GainedRewardsHandler.Instance.GainedRewards = gainedRewards;
            SceneManager.LoadScene("CollectingScene");
        }

        private void CollectPopUpGoBackClick()
        {
            Debugger.Log("CollectHandler   CollectPopUpGoBackClick  ! ");
            CollectPopUp.SetActive(false);
        }

        private void RestartClick()
        {
            Debugger.Log("CollectHandler   RestartClick  ! ");
            SceneManager.LoadScene("GameScene");
        }

        /// <summary>
        /// Closes the roulette UI; it does not change the audio volume or the sound label.
        /// </summary>
        private void SoundClick()
        {
            MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIRoulette);

        }

        void Update()
        {
            var a = gainedRewards.Count;
        }
        /// <summary>
        /// Destroys any loaded wheel and starts loading the prefab chosen by ZoneLevel. For
        /// example, level 10 picks 2, level 15 picks 1, level 1 picks 1 and level 7 picks 0.
        /// Loading is asynchronous, so wheelHandler keeps its old value until WheelPrefabCompleted
        /// runs.
        /// </summary>
        private void SetWheelHandler()
        {
            Debugger.Log("CollectHandler   SetWheelHandler  ! ");
            if (instantiatedWheels.Count != 0)
            {
                Debugger.Log("CollectHandler   SetWheelHandler  ! instantiatedWheels.Count:" + instantiatedWheels.Count.ToString());
                foreach (GameObject wheel in instantiatedWheels)
                {

                    Destroy(wheel, 0);
                }

                instantiatedWheels.Clear();
            }

            Debugger.Log("CollectHandler   SetWheelHandler  ! ZoneLevel：" + ZoneLevel.ToString() + " superZone:"  + superZone.ToString() + " safeZone：" + safeZone.ToString() );
            int index = 0;
            if (ZoneLevel % this.superZone == 0)
            {
                index = 2;
                Debugger.Log("CollectHandler   SetWheelHandler ! index=2");
            }
            else if(ZoneLevel % this.safeZone == 0 || ZoneLevel == 1)
            {
                Debugger.Log("CollectHandler   SetWheelHandler ! index=1");
                index = 1;
            }
            Debugger.Log("CollectHandler   SetWheelHandler  ! index：" + index.ToString());
            Debugger.Log("CollectHandler   SetWheelHandler  ! AddressablesManager.Instance.WheelAssetReferences："+ WheelOfFortune.Manager.AddressablesManager.Instance.WheelAssetReferences.Length.ToString());
            // Indexes up to 2, so WheelAssetReferences needs at least three entries.
            WheelOfFortune.Manager.AddressablesManager.Instance.WheelAssetReferences[index].InstantiateAsync(wheelPanel, false).Completed += WheelPrefabCompleted;
        }

        /// <summary>
        /// Finishes a wheel load: it centres the wheel in the panel, records it for later
        /// destruction, takes its WheelHandler and shows the spin button again.
        /// </summary>
        private void WheelPrefabCompleted(UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<GameObject> obj)
        {
            Debugger.Log("CollectHandler   WheelPrefabCompleted  ! ");
            GameObject wheelGO = obj.Result;
            Debugger.Log("CollectHandler   WheelPrefabCompleted  !  name："+ wheelGO.name);
            // First sibling is drawn first, so the wheel sits behind the panel's other children.
            wheelGO.transform.SetAsFirstSibling();


            wheelGO.transform.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            instantiatedWheels.Add(wheelGO);
            this.wheelHandler = wheelGO.transform.GetComponent<WheelHandler>();
            this.spinButton.gameObject.SetActive(true);
        }
        /// <summary>
        /// Waits one frame, then appends five zone entries labelled 1, 2, 5, 15 and 20 to
        /// ZoneContainer. Each entry is in its own try block so a failing one does not stop the
        /// rest, and only the first gets the GreenZone sprite.
        /// </summary>
        public IEnumerator SetZonePanel()
        {
            Debugger.Log("CollectHandler   SetZonePanel  ! ");
            yield return null;

            try
            {
                Debugger.Log("set CollectHandler   SetZonePanel 1倍筹码");

                GameObject newZone = Instantiate(ZonePrefab);
                newZone.transform.SetParent(ZoneContainer.transform, false);
                newZone.transform.GetComponentInChildren<Text>().text = "  1  ";
                newZone.gameObject.GetComponent<Image>().sprite = GreenZone;

                if (newZone.AddComponent<Button>() == null)
                {

                    gameObject.AddComponent<Button>();
                }
            }
            catch { }
            try
            {
                Debugger.Log("set CollectHandler   SetZonePanel 2倍筹码");
                GameObject newZone = Instantiate(ZonePrefab);
                newZone.transform.SetParent(ZoneContainer.transform, false);
                newZone.transform.GetComponentInChildren<Text>().text = "  2  ";

                // This entry reuses a Button already on the prefab and adds one only when none is
                // present.
                var button = newZone.GetComponent<Button>();

                Debugger.Log("set CollectHandler   SetZonePanel 2倍筹码 1.0 !name:" + newZone.name);
                if (button == null)
                {

                    button = newZone.AddComponent<Button>();
                    Debugger.Log("set CollectHandler   SetZonePanel 2倍筹码 1.0.1 !button is null ");
                }else
                {
                    Debugger.Log("set CollectHandler   SetZonePanel 2倍筹码 1.0.1 !button not null ");
                }
                button.interactable = true;
                Debugger.Log("set CollectHandler   SetZonePanel 2倍筹码 1.1 ");
                Debugger.Log("set CollectHandler   SetZonePanel 2倍筹码 1.2 ");
            }
            catch { }

            try
            {
                Debugger.Log("set CollectHandler   SetZonePanel 5倍筹码");

                GameObject newZone = Instantiate(ZonePrefab);
                newZone.transform.SetParent(ZoneContainer.transform, false);
                newZone.transform.GetComponentInChildren<Text>().text = "  5  ";

                if (newZone.AddComponent<Button>() == null)
                {

                    gameObject.AddComponent<Button>();
                }

            }
            catch { }
            try
            {
                Debugger.Log("set CollectHandler   SetZonePanel 10倍筹码");
                GameObject newZone = Instantiate(ZonePrefab);
                newZone.transform.SetParent(ZoneContainer.transform, false);
                newZone.transform.GetComponentInChildren<Text>().text = "  15  ";

                if (newZone.AddComponent<Button>() == null)
                {

                    gameObject.AddComponent<Button>();
                }

            }
            catch { }
            try
            {
                Debugger.Log("set CollectHandler   SetZonePanel 20倍筹码");
                GameObject newZone = Instantiate(ZonePrefab);
                newZone.transform.SetParent(ZoneContainer.transform, false);
                newZone.transform.GetComponentInChildren<Text>().text = "  20  ";

                if (newZone.AddComponent<Button>() == null)
                {

                    gameObject.AddComponent<Button>();
                }

            }
            catch { }
        }


        /// <summary>
        /// Handles a chip button: it records the value as the chosen number, highlights its button
        /// and then restores the previously selected one. The highlight must come first so case 1
        /// of setCancelButtonIma can compare old and new values.
        /// </summary>
        private void OnButtonClickWithParams(int indexChips)
        {
            Debugger.Log("按钮被点击，传递的参数是：" + indexChips.ToString());


            if (indexChips > chipsNumberMax)
            {
                this.chipsInfo.text = "The quantity of chips is insufficient.";
                return;
            }
            this.chipsInfo.text = indexChips.ToString() + " chips ";
            buttonOldIndex = buttonSelectIndex;
            buttonSelectIndex = indexChips;

            setGetButtonIma();
            setCancelButtonIma();
        }

        /// <summary>
        /// Applies the selected chip value to betNumber, the number label and the text field, shows
        /// the remaining balance Max - stake (at least 0, two places) and highlights the matching
        /// button. Example: Max 10, stake 2.5 shows "  $: 7.5". An unknown value sets the field to
        /// "1" and leaves betNumber unchanged.
        /// </summary>
        void setGetButtonIma()
        {
            float surplusCountChips = (float)Math.Round((this.Max - countChipsHalf), 2);
            if (surplusCountChips <0)
            {
                surplusCountChips = 0;
            }
            switch (buttonSelectIndex)
            {
                case 1:
                    Debugger.Log("1 setGetButtonIma");
                    this.betOnNumbersText.text = "1";
                    this.txtChipsNumber.text = "1";
                    this.betNumber = 1;
                    Debugger.Log(" setGetButtonIma:" + surplusCountChips);
                    this.textCountChips.text = "  $: " + surplusCountChips;
                    chips1Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = newBackgroundSprite;

                    break;
                case 2:
                    Debugger.Log("2 setGetButtonIma");
                    this.betOnNumbersText.text = "2";
                    this.txtChipsNumber.text = "2";
                    this.betNumber = 2;
                    Debugger.Log(" setGetButtonIma:" + surplusCountChips);
                    this.textCountChips.text = "  $: " + surplusCountChips;
              chips2Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = newBackgroundSprite;
                    break;

                case 5:
                    Debugger.Log("5 setGetButtonIma");
                    this.betOnNumbersText.text = "5";
                    this.txtChipsNumber.text = "5";
                    this.betNumber = 5;
                    Debugger.Log(" setGetButtonIma:" + surplusCountChips);
                    this.textCountChips.text = "  $: " + surplusCountChips;
                    chips5Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = newBackgroundSprite;
                    break;
                case 10:
                    Debugger.Log("10 setGetButtonIma");
                    this.betOnNumbersText.text = "10";
                    this.txtChipsNumber.text = "10";
                    this.betNumber = 10;
                    Debugger.Log(" setGetButtonIma:" + surplusCountChips);
                    this.textCountChips.text = "  $: " + surplusCountChips;
                    chips10Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = newBackgroundSprite;
                    break;
                case 20:
                    Debugger.Log("20 setGetButtonIma");
                    this.betOnNumbersText.text = "20";
                    this.txtChipsNumber.text = "20";
                    this.betNumber = 20;
                    Debugger.Log(" setGetButtonIma:" + surplusCountChips);
                    this.textCountChips.text = "  $: " + surplusCountChips;
                    chips20Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = newBackgroundSprite;
                    break;
                case 40:
                    Debugger.Log("40 setGetButtonIma");
                    this.betOnNumbersText.text = "40";
                    this.txtChipsNumber.text = "40";
                    this.betNumber = 40;

                    Debugger.Log(" setGetButtonIma:" + surplusCountChips);
                    this.textCountChips.text = "  $: " + surplusCountChips;
                    chips50Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = newBackgroundSprite;
                    break;
                case 100:
                    Debugger.Log("100 setGetButtonIma");
                    this.betOnNumbersText.text = "100";
                    this.txtChipsNumber.text = "100";
                    this.betNumber = 100;
                    Debugger.Log(" setGetButtonIma:" + surplusCountChips);
                    this.textCountChips.text = "  $: " + surplusCountChips;
                    chips100Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = newBackgroundSprite;
                    break;
                default:
                    this.txtChipsNumber.text = "1";
                    Debugger.Log("default 1 setGetButtonIma");
                    break;
            }
        }
        /// <summary>
        /// Puts the old background back on the previously selected chip button. For value 1 it
        /// skips this when 1 is also the new selection, so its highlight stays.
        /// </summary>
        void setCancelButtonIma()
        {
            switch (buttonOldIndex)
            {
                case 1:
                    Debugger.Log("1 chips");
                    if (buttonOldIndex != buttonSelectIndex)
                    {
                        chips1Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = oldBackgroundSprite;
                    }
                    break;
                case 2:
                    Debugger.Log("2 chips");
                    chips2Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = oldBackgroundSprite;
                    break;

                case 5:
                    Debugger.Log("5 chips");
                    chips5Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = oldBackgroundSprite;
                    break;
                case 10:
                    Debugger.Log("10 chips");
                    chips10Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = oldBackgroundSprite;
                    break;
                case 20:
                    Debugger.Log("20 chips");
                    chips20Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = oldBackgroundSprite;
                    break;
                case 40:
                    Debugger.Log("40 chips");
                    chips50Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = oldBackgroundSprite;
                    break;
                case 100:
                    Debugger.Log("100 chips");
                    chips100Button.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = oldBackgroundSprite;
                    break;
                default:
                    Debugger.Log("1 chips");
                    break;

            }
        }

        /// <summary>
        /// Spawns a new zone set every third level, slides the zone strip to nextTargetRectX over
        /// 0.5 s, then moves the target 140 further left for the next call.
        /// </summary>
        public void ZonePanelSlide()
        {
            Debugger.Log("CollectHandler   ZonePanelSlide  ! ");

            if (ZoneLevel % 3 == 0)
            {
                StartCoroutine(this.SetZonePanel());
            }

            ZoneContainer.transform.GetComponent<RectTransform>().DOAnchorPosX(nextTargetRectX, 0.5f);


            this.nextTargetRectX -= this.zoneStep;
        }

        /// <summary>
        /// Starts loading a reward object into RewardContainer; its completion starts
        /// RewardCompleted. The icon passed on is spriteMoves. The 1.2 s wait only delays this
        /// coroutine's end, and nothing runs after it.
        /// </summary>
        private IEnumerator AddReward(Sprite rewardSprite, int rewardCount, string rewardName)
        {
            Debugger.Log("CollectHandler   AddReward  ! gainedRewards："+ gainedRewards.Count.ToString() + "   rewardCount:" + rewardCount.ToString() + "   rewardName:" + rewardName.ToString());


            AddressablesManager.Instance.ObjectRewardPrefabAssetReference.InstantiateAsync(RewardContainer.transform, false).Completed += (op) =>
            {
                StartCoroutine(RewardCompleted(op, spriteMoves, rewardCount, rewardName));
            };

            yield return new WaitForSeconds(1.2f);
        }

        /// <summary>
        /// Sets up the loaded reward: icon, a "0" label and the reward name as object name. It then
        /// fires the flying-icon animation toward the object's second child and queues the result
        /// text. Last, it records a Reward with the count as a string.
        /// </summary>
        private IEnumerator RewardCompleted(UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<GameObject> obj, Sprite rewardSprite, int rewardCount, string rewardName)
        {
            Debugger.Log("CollectHandler   RewardCompleted  ! ");
            GameObject newReward = obj.Result;

            newReward.GetComponentInChildren<Image>().sprite = rewardSprite;
            newReward.GetComponentInChildren<Text>().text = "0";
            newReward.name = rewardName;
            // Transform.Find returns the first child with this name, so when an older reward has
            // the same name, the animation targets that older one.
            RewardAnimation(RewardContainer.transform.Find(rewardName).transform.GetChild(1).transform.GetComponent<RectTransform>().position, rewardSprite);
            animatedText = newReward.GetComponentInChildren<Text>();

            // The flag is set after a short wait so the next TextAnimation call writes into this
            // reward's text.
            yield return new WaitForSeconds(.001f);
            this.textAnimationActive = true;
            newReward.GetComponentInChildren<Image>().transform.gameObject.SetActive(false);
            Reward reward = new Reward();
            reward.Name = rewardName;
            reward.Sprite = rewardSprite;
            reward.Count = rewardCount.ToString();
            gainedRewards.Add(reward);
        }



        /// <summary>
        /// Spawns the flying icon under IndicatorPosition and plays the AudioSource on this object,
        /// which must have that component.
        /// </summary>
        private void RewardAnimation(Vector3 targetPos, Sprite rewardSprite)
        {
            Debugger.Log("CollectHandler   RewardAnimation  ! ");
            AddressablesManager.Instance.ObjectRewardAnimationPrefabAssetReference.InstantiateAsync(IndicatorPosition, false).Completed += (op) =>
            {
                StartCoroutine(RewardComplete(op, rewardSprite, targetPos));
            };

            transform.GetComponent<AudioSource>().Play();
        }

        /// <summary>
        /// Centres the flying icon, waits 0.2 s, tweens it to the reward's position over 1 s, then
        /// destroys it once the tween time has passed.
        /// </summary>
        private IEnumerator RewardComplete(UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<GameObject> obj, Sprite rewardSprite, Vector3 targetPos)
        {
            Debugger.Log("CollectHandler   RewardComplete  ! ");
            GameObject rewardAnimation = obj.Result;
            rewardAnimation.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            rewardAnimation.GetComponent<Image>().sprite = rewardSprite;
            yield return new WaitForSeconds(.2f);
            rewardAnimation.GetComponent<RectTransform>().DOMove(targetPos, 1);
            yield return new WaitForSeconds(1f);
            Destroy(rewardAnimation);
        }

        /// <summary>
        /// Builds the result line from the wheel result, the stake text and a signed amount on
        /// every call, but writes it only when a reward has set the flag. It then clears the flag,
        /// so each reward gets one update.
        /// </summary>
        private void TextAnimation()
        {
            string textAnimationResult = "";
            textAnimationResult = "Actual number:" + selectNumber.ToString() + " Played amoun:" + this._inputField.text + "  Result:";
            if (betNumber == selectNumber)
            {

                textAnimationResult = textAnimationResult + "+" + getBetWinResult();
            }
            else
            {

                textAnimationResult = textAnimationResult + "-" + getBetLoseResult();
            }
            if (this.textAnimationActive)
            {
                this.animatedText.text = textAnimationResult;
                this.textAnimationActive = false;
            }
        }
        /// <summary>
        /// Win amount is the stake text times the selected chip value; values not listed use factor
        /// 1, and unparsable text counts as 0. Example: stake 3 with chip 5 gives 15, shown as
        /// "15.00". Stake 1.25 with chip 2 gives 2.5: int.Parse("2.5") throws, the catch keeps
        /// "2.5", and no ".00" is added.
        /// </summary>
        string getBetWinResult()
        {
            string result = "";
            double value= 0;
            float.TryParse(this._inputField.text, out float parsedText);
            double boomText = parsedText;
            switch (this.buttonSelectIndex)
            {
                case 1:
                    value=boomText*1;
                    break;
                case 2:
                    value = boomText * 2;
                    break;
                case 5:
                    value = boomText * 5;
                    break;
                case 10:
                    value = boomText * 10;
                    break;
                case 20:
                    value = boomText * 20;
                    break;
                case 40:
                    value = boomText * 40;
                    break;
                default:
                    value = boomText * 1;
                    break;

            }
            try
            {
                result = Math.Round(value, 2).ToString();
                // Adds ".00" only when the rounded text has no fractional part; any text with a
                // decimal point makes int.Parse throw, and the rounded string is kept.
                if (double.Parse(result) == int.Parse(result))
                {
                    result = value + ".00";
                }

            }
            catch { }
            
            return result;
        }
        /// <summary>
        /// Loss amount is the stake text itself, formatted like the win amount: "4" becomes "4.00",
        /// "2.75" stays "2.75", and unparsable text becomes "0.00".
        /// </summary>
        string getBetLoseResult()
        {
            string result = "";
            float.TryParse(this._inputField.text, out float parsedValue);
            double value = parsedValue;
            try
            {
                result = Math.Round(value, 2).ToString();
                if (double.Parse(result) == int.Parse(result))
                {
                    result = value + ".00";
                }
 
            }
            catch { }

            return result;
        }






        #region chips
        /// <summary>
        /// Sets the stake range and the current stake, then registers the scrollbar and input
        /// listeners and restricts input to decimals. The label is written again as max - cur,
        /// unclamped and rounded: max 10, cur 2 shows "  $: 8".
        /// </summary>
        public void ChipsNumberInit(float min, float max, float cur,int decimalPlaceCnt = 2)
        {
            Debugger.Log("ChipsNumberInit min:" + min + "  max:" + max + "  cur:" + cur);



            this.Min = min;
            this.Max = max;
            this.DecimalPlaceCnt = decimalPlaceCnt;

            this.SetValue(cur);

            this._scrollBar.onValueChanged.AddListener(OnScrollBarValueChanged);
            this._inputField.onEndEdit.AddListener(OnInputFieldEndEdit);

            this._inputField.contentType = InputField.ContentType.DecimalNumber;

            textCountChips.text = "  $: " + (float)Math.Round((max -cur), 2);
        }

        /// <summary>
        /// Removes the two stake listeners; OnDestroy calls it.
        /// </summary>
        public void ChipsNumberDestroy()
        {
            this._scrollBar.onValueChanged.RemoveListener(OnScrollBarValueChanged);
            this._inputField.onEndEdit.RemoveListener(OnInputFieldEndEdit);
        }

        /// <summary>
        /// Maps the 0..1 scrollbar position linearly onto Min..Max after rounding it to two places,
        /// so the stake moves in steps of 1% of the range. Example: Min 0, Max 10 and position
        /// 0.347 becomes 0.35 and a stake of 3.5.
        /// </summary>
        private void OnScrollBarValueChanged(float value)
        {
            value = (float)Math.Round(value, 2);
            Debugger.Log("OnScrollBarValueChanged value:" + value);
            Debugger.Log("OnInputFieldEndEdit min:" + Min + "  max:" + Max + "  cur:" + Value);

            this.SetValue(Min + (Max - Min) * value);
        }

        /// <summary>
        /// Applies typed numbers; text that does not parse as a float is ignored and the stake
        /// stays unchanged.
        /// </summary>
        private void OnInputFieldEndEdit(string value)
        {
            Debugger.Log("OnInputFieldEndEdit value:" + value);
            Debugger.Log("OnInputFieldEndEdit min:" + Min + "  max:" + Max + "  cur:" + Value);
            float curInputValue;
            if (float.TryParse(value, out curInputValue))
            {
                this.SetValue(curInputValue);
            }
        }

        /// <summary>
        /// Single place where the stake changes. It rounds, clamps to Min..Max and rounds again,
        /// then moves the scrollbar and input field without raising their events and copies the
        /// stake into countChipsHalf. Last, it shows the remaining balance Max - stake (at least
        /// 0).
        /// </summary>
        public void SetValue(float value)
        {
            value = (float)Math.Round(value, 2);
            Debugger.Log("SetValue 1.0 value:" + value);
            this._cur = Mathf.Clamp(value, Min, Max);
            Debugger.Log("SetValue 1.3 _cur:" + _cur);
            this._cur = (float)Math.Round(this._cur, 2);
            Debugger.Log("SetValue 1.4 _cur:" + _cur);

            Debugger.Log("SetValue 1.5  x:" + ((Value - Min) / (Max - Min)) + "   y="+ Value);
            // When Max equals Min, such as after the balance reaches 0 in setChipsInfo, this float
            // division is 0/0 and gives NaN rather than throwing.
            this._scrollBar.SetValueWithoutNotify((Value - Min) / (Max - Min));
            this._inputField.SetTextWithoutNotify(Value.ToString());

            this.countChipsHalf = Value;

            Debugger.Log("SetValue1.6 Max:" + Max + " countChipsHalf:" +countChipsHalf + "   half:"+ (this.Max - countChipsHalf));
            float surplusCountChips = (this.Max - countChipsHalf);
            if (surplusCountChips < 0)
            {
                surplusCountChips = 0;
            }
            string getSignChipNumber = Math.Round(surplusCountChips, 2).ToString();
            Debugger.Log("SetValue 1.7--------------------------------------textCountChip:" + getSignChipNumber);
            this.textCountChips.text = "  $: " + getSignChipNumber;
        }
        #endregion
    }
}
