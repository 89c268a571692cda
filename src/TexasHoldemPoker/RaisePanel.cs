/*
 * Raise popup: a slider picks a raise amount between the minimum raise and the player's chips, and
 * buttons send a Raise or an all-in request. OnEnable recalculates the limits from TexasDesk and
 * the local player's PlayerInfo, then registers a click-outside-to-close trigger once. The slider
 * maps non-linearly: its first 30% covers minimum raise up to three times the minimum, and the
 * rest covers up to all chips. The amount sent is read back from the displayed text. UIPot also
 * locks and hides this panel through the static Instance.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class RaisePanel : MonoBehaviour
    {
        [Header("UI")]
        [SerializeField] private Text m_RaiseAmountText;
        [SerializeField] private Slider m_Slider;
        [SerializeField] private Button m_RaiseButton;
        [SerializeField] private Button m_AllInButton;
        [SerializeField] private RectTransform m_PanelRect;

        private int m_MinRaise;
        private int m_MaxChips;
        /// <summary>
        /// Upper end of the fine-grained first 30% of the slider, capped at the player's chips.
        /// </summary>
        private int m_FineEnd;

        /// <summary>
        /// Gates OnRaiseClicked, and is changed only through SetRaiseInteractable.
        /// </summary>
        private bool m_CanRaise = false;

        public static RaisePanel Instance { get; private set; }

        private void Awake()
        {
            // Instance is assigned even though the panel hides itself at once, so other code can
            // call Show later.
            Instance = this;
            Hide();
        }
        void OnEnable()
        {
            InitPanel();
            AddBackgroundListener();
        }

        private void InitPanel()
        {
            var desk = TexasDesk.instance;
            var player = GameBasePanel.instance?.Chair?.PlayerCardPool?.PlayerInfo;
            // With no desk or no seated local player there is nothing to compute, so the panel
            // closes.
            if (desk == null || player == null)
            {
                Hide();
                return;
            }

            m_MaxChips = player.DragInChip;
            // Minimum raise is never below the room's big blind.
            m_MinRaise = Mathf.Max(desk.GetMinBotNumber(), GameInfoManager.RoomBigBlind);
            // When the player's chips cannot exceed the current highest bet, only an all-in is
            // possible. The amount is fixed at all chips, the slider is locked at its end and
            // Raise is disabled.
            if (m_MaxChips <= desk.GetCurrentMaxBetAmount())
            {
                m_FineEnd = m_MaxChips;
                SetAmount(m_MaxChips);
                m_Slider.SetValueWithoutNotify(1f);
                m_Slider.interactable = false;
                SetRaiseInteractable(false);
                return;
            }
            // Example: min raise 100 and 1000 chips give a fine end of 300.
            m_FineEnd = Mathf.Min(m_MinRaise * 3, m_MaxChips);

            m_Slider.minValue = 0f;
            m_Slider.maxValue = 1f;
            m_Slider.wholeNumbers = false;
            m_Slider.interactable = true;

            // GameBasePanel supplies the starting position on a 0–100 scale, turned into a 0–1
            // ratio here.
            float initRatio = GameBasePanel.instance.InitSliderValue(100) / 100f;
            m_Slider.SetValueWithoutNotify(initRatio);
            UpdateRaiseAmount(initRatio);

            SetRaiseInteractable(true);
            SetAllInInteractable(true);
        }

        public void OnSliderChanged(Slider slider)
        {
            UpdateRaiseAmount(slider.value);
        }

        private void UpdateRaiseAmount(float t)
        {
            float value;

            // With min 100, fine end 300 and max 1000: t = 0.15 gives Lerp(100, 300, 0.5) = 200,
            // and t = 0.65 gives Lerp(300, 1000, 0.5) = 650.
            if (t <= 0.3f)
            {
                float tt = t / 0.3f;
                value = Mathf.Lerp(m_MinRaise, m_FineEnd, tt);
            }
            else
            {
                float tt = (t - 0.3f) / 0.7f;
                value = Mathf.Lerp(m_FineEnd, m_MaxChips, tt);
            }

            int roundedValue = Mathf.RoundToInt(value);
            // The lower bound is the smaller of min raise and chips, so a player short of the
            // minimum still gets a valid range ending at their chips.
            roundedValue = Mathf.Clamp(roundedValue, Mathf.Min(m_MinRaise, m_MaxChips), m_MaxChips);
            SetAmount(roundedValue);
        }


        private void SetAmount(int value)
        {
            m_RaiseAmountText.text = value.ToString();
        }

        public int GetRaiseAmount()
        {
            // The label is the only store of the chosen amount, so unparsable text falls back to
            // the minimum raise.
            return int.TryParse(m_RaiseAmountText.text, out int amount) ? amount : m_MinRaise;
        }

        public void OnRaiseClicked()
        {
            if (!m_CanRaise)
                return;

            int amount = GetRaiseAmount();
            // Operation is set before the request, as the all-in and pot buttons also do.
            GameBasePanel.instance.Operation = true;
            MessageSendScript.RequestBottomPour(BotAction.Raise, amount);
            // Raise stays disabled after sending until SetRaiseInteractable(true) or ResetButtons
            // reopens it, which guards against double sends.
            SetRaiseInteractable(false);
            Hide();
        }

        public void OnAllInClicked()
        {
            if (m_MaxChips <= 0)
            {
                TipsPanel.instance.Tips = "The number of chips is not enough.";
                Hide();
                return;
            }
            GameBasePanel.instance.Operation = true;//是否行动
            // All-in is sent as a Raise of every drag-in chip.
            MessageSendScript.RequestBottomPour(BotAction.Raise, m_MaxChips);
            SetAllInInteractable(false);
            Hide();
        }

        /// <summary>
        /// 只有点击面板外的背景才会触发关闭操作
        /// </summary>
        private void AddBackgroundListener()
        {
            // OnEnable runs on every Show, so the trigger is added only once to avoid stacking
            // listeners.
            if (GetComponent<EventTrigger>() != null)
            {
                return;
            }
            var trigger = gameObject.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            entry.callback.AddListener((data) =>
            {
                var pointerData = (PointerEventData)data;
                // Clicks inside m_PanelRect are ignored. Only clicks that reach this object
                // outside the panel close it.
                if (!RectTransformUtility.RectangleContainsScreenPoint(
                        m_PanelRect,
                        pointerData.position,
                        pointerData.pressEventCamera))
                {
                    Hide();
                }
            });
            trigger.triggers.Add(entry);
        }

        public void SetRaiseInteractable(bool interactable)
        {
            m_CanRaise=interactable;
            m_RaiseButton.interactable = interactable;
        }

        private void SetAllInInteractable(bool interactable)
        {
            m_AllInButton.interactable = interactable;
        }

        public void ResetButtons()
        {
            SetRaiseInteractable(true);
            SetAllInInteractable(true);
        }
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
