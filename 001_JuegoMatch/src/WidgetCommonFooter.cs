/*
 * Builds a three-button screen footer (back, middle, next) from a prefab and routes both taps and
 * the device back key to callbacks supplied in an Options object. Create instantiates the prefab
 * and calls Init. Init stores the options, wires each button through SimpleButtonUtility, shows a
 * button only when its callback is set, applies labels and picks one background. A null label gets
 * a localized default. The stored options are shared state that the click handlers, SetNextButton,
 * SetBackType and Update all read, so Init must run before any of them. Update maps the back key
 * to whichever button the current options make the natural target.
 */
using UnityEngine;
using Torravan;

public class WidgetCommonFooter : MonoBehaviour
{
	/// <summary>
	/// Per-footer configuration: a null callback hides the matching button when Init runs, and the
	/// click handlers skip a null callback; a null label falls back to a localized default.
	/// </summary>
	public class Options
	{
		public ButtonPressed backButtonPressed;
		public string backButtonLabel;
		public ButtonPressed middleButtonPressed;
		public string middleButtonLabel;
		public ButtonPressed nextButtonPressed;
		public string nextButtonLabel;
		public bool hideBackground;
		public BackType backType;
		/// <summary>
		/// When false (the default), SetNextButton calls SetSendDisableOnClick(true) on the next
		/// button; when true, that call is skipped.
		/// </summary>
		public bool OffSendDisableOnClickAtNext;
		/// <summary>
		/// Sound played by the middle button; Init always gives the back button the Back sound
		/// regardless of options.
		/// </summary>
		public SoundLabel.SEEvent soundLabelMiddle = SoundLabel.SEEvent.Decide;
	}

	/// <summary>
	/// Selects which of the three background objects SetBackType shows.
	/// </summary>
	public enum BackType
	{
		Normal,
		Middle,
		Big
	}

	public delegate void ButtonPressed(object param);

	private WidgetCommonFooter.Options options;

	[SerializeField]
	private GameObject backButton;

	[SerializeField]
	private GameObject middleButton;

	[SerializeField]
	private GameObject nextButton;

	[SerializeField]
	private GameObject backgroundObj;

	[SerializeField]
	private GameObject backgroundBigObj;

	[SerializeField]
	private GameObject backgroundMiddleObj;

	/// <summary>
	/// While true, Update ignores the back key, though taps on the buttons still work.
	/// </summary>
	private bool _isBackKeyDisable;

	/// <summary>
	/// Stops the back callback from running twice in one frame, for example from a tap and the back
	/// key together; OnClickBack sets it and Update clears it at the start of every frame.
	/// </summary>
	private bool bBackInFrame;

	public GameObject BackButton
	{
		get
		{
			return this.backButton;
		}
	}

	public GameObject NextButton
	{
		get
		{
			return this.nextButton;
		}
	}

	public GameObject MiddleButton
	{
		get
		{
			return this.middleButton;
		}
	}

	public bool IsBackKeyDisable
	{
		get
		{
			return this._isBackKeyDisable;
		}
		set
		{
			this._isBackKeyDisable = value;
		}
	}

	/// <summary>
	/// The prefab must already carry a WidgetCommonFooter component, because it is fetched with
	/// GetComponent rather than added; NGUITools.AddChild instantiates the prefab under parent.
	/// </summary>
	public static WidgetCommonFooter Create(GameObject parent, WidgetCommonFooter.Options options)
	{
		GameObject original = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCommonFooter.prefab");
		GameObject gameObject = NGUITools.AddChild(parent, original);
		WidgetCommonFooter component = gameObject.GetComponent<WidgetCommonFooter>();
		component.Init(options);
		return component;
	}

	public void SetNextButton(WidgetCommonFooter.ButtonPressed nextButtonPressed, string nextButtonLabel)
	{
		// Reads this.options, so the options must already be assigned; Init does that before
		// calling here.
		SimpleSpriteButton orCreate = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(this.nextButton, new SimpleButtonBase.buttonCallBack(this.OnClickNext), this.nextButton);
		orCreate.useDisableColor = false;
		if (!this.options.OffSendDisableOnClickAtNext)
		{
			orCreate.SetSendDisableOnClick(true);
		}
		// Visibility follows the next callback stored in options.
		this.nextButton.SetActive(this.options.nextButtonPressed != null);
		this.SetButtonText(this.nextButton, (nextButtonLabel != null) ? nextButtonLabel : SingletonMono<LocalizationProxy>.instance.GetKey("Footer.GoButton"));
	}

	public UIWidget GetBackButtonWidget()
	{
		return SimpleButtonUtility.GetButtonWidget(this.backButton);
	}

	public UIWidget GetMiddleButtonWidget()
	{
		return SimpleButtonUtility.GetButtonWidget(this.middleButton);
	}

	public UIWidget GetNextButtonWidget()
	{
		return SimpleButtonUtility.GetButtonWidget(this.nextButton);
	}

	private void SetButtonText(GameObject button, string text)
	{
		// Each button is expected to have a direct child named Label carrying a UILabel; without
		// one this line throws.
		UILabel component = button.transform.FindChild("Label").GetComponent<UILabel>();
		component.text = text;
	}

	public void Init(WidgetCommonFooter.Options options)
	{
		ProfilerUtility.BeginSample("WidgetCommonFooter::Init()");
		base.gameObject.name = "WidgetCommonFooter";
		// Places the footer at y = -640 in the parent's local space.
		base.gameObject.transform.localPosition = new Vector2(0f, -640f);
		this.options = options;
		// Reset on every Init so a reused footer starts with the back key handled again.
		this.IsBackKeyDisable = false;
		SimpleButtonBase orCreate = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(this.backButton, new SimpleButtonBase.buttonCallBack(this.OnClickBack), this.backButton);
		orCreate.soundLabel = SoundLabel.SEEvent.Back;
		this.backButton.gameObject.SetActive(options.backButtonPressed != null);
		// Example: a null backButtonLabel shows the localized text for Footer.BackButton.
		this.SetButtonText(this.backButton, (options.backButtonLabel != null) ? options.backButtonLabel : SingletonMono<LocalizationProxy>.instance.GetKey("Footer.BackButton"));
		orCreate = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(this.middleButton, new SimpleButtonBase.buttonCallBack(this.OnClickMiddle), this.middleButton);
		orCreate.soundLabel = options.soundLabelMiddle;
		this.middleButton.SetActive(options.middleButtonPressed != null);
		this.SetButtonText(this.middleButton, (options.middleButtonLabel != null) ? options.middleButtonLabel : SingletonMono<LocalizationProxy>.instance.GetKey("Footer.MiddleButton"));
		this.SetNextButton(options.nextButtonPressed, options.nextButtonLabel);
		// Cleared so the first back request after Init is not swallowed.
		this.bBackInFrame = false;
		// Runs last because SetBackType reads options.hideBackground from the options stored
		// above.
		this.SetBackType(options.backType);
		ProfilerUtility.EndSample();
	}

	/// <summary>
	/// After a call with one of the three types, at most one background is active, and none when
	/// hideBackground is set; the chosen type is then written back into the shared options.
	/// </summary>
	public void SetBackType(WidgetCommonFooter.BackType type)
	{
		switch (type)
		{
		case WidgetCommonFooter.BackType.Normal:
			this.backgroundObj.SetActive(!this.options.hideBackground);
			this.backgroundBigObj.SetActive(false);
			this.backgroundMiddleObj.SetActive(false);
			break;
		case WidgetCommonFooter.BackType.Big:
			this.backgroundBigObj.SetActive(!this.options.hideBackground);
			this.backgroundObj.SetActive(false);
			this.backgroundMiddleObj.SetActive(false);
			break;
		case WidgetCommonFooter.BackType.Middle:
			this.backgroundMiddleObj.SetActive(!this.options.hideBackground);
			this.backgroundBigObj.SetActive(false);
			this.backgroundObj.SetActive(false);
			break;
		}
		this.options.backType = type;
	}

	/// <summary>
	/// Expects a FooterText/Label child path under the footer root.
	/// </summary>
	public void SetBottomText(string text)
	{
		UILabel component = base.transform.FindChild("FooterText/Label").GetComponent<UILabel>();
		component.text = text;
	}

	public void SetBackButtonText(string text)
	{
		this.SetButtonText(this.backButton, text);
	}

	public void SetMiddleButtonText(string text)
	{
		this.SetButtonText(this.middleButton, text);
	}

	public void SetNextButtonText(string text)
	{
		this.SetButtonText(this.nextButton, text);
	}

	public void SetBackButtonActive(bool active)
	{
		this.backButton.SetActive(active);
	}

	public void SetMiddleButtonActive(bool active)
	{
		this.middleButton.SetActive(active);
	}

	public void SetNextButtonActive(bool active)
	{
		this.nextButton.SetActive(active);
	}

	/// <summary>
	/// Like the other two click handlers, this returns early if the button is missing, hidden or
	/// its SimpleSpriteButton reports disabled, so the back-key path in Update cannot get past a
	/// disabled button.
	/// </summary>
	private void OnClickBack(object param)
	{
		if (this.backButton == null)
		{
			return;
		}
		if (!this.backButton.activeSelf)
		{
			return;
		}
		SimpleSpriteButton component = this.backButton.GetComponent<SimpleSpriteButton>();
		if (component != null && !component.IsEnable())
		{
			return;
		}
		if (!this.bBackInFrame)
		{
			if (this.options.backButtonPressed != null)
			{
				// The transition manager is flagged with SetBackToPrevScene before the callback
				// runs, so the flag is already set when the callback executes.
				SingletonMono<TransitionManager>.instance.SetBackToPrevScene();
				this.options.backButtonPressed(param);
			}
			// Set even when there is no callback, so any further back request in this frame is
			// dropped.
			this.bBackInFrame = true;
		}
	}

	private void OnClickMiddle(object param)
	{
		if (this.middleButton == null)
		{
			return;
		}
		if (!this.middleButton.activeSelf)
		{
			return;
		}
		SimpleSpriteButton component = this.middleButton.GetComponent<SimpleSpriteButton>();
		if (component != null && !component.IsEnable())
		{
			return;
		}
		if (this.options.middleButtonPressed != null)
		{
			this.options.middleButtonPressed(param);
		}
	}

	private void OnClickNext(object param)
	{
		if (this.nextButton == null)
		{
			return;
		}
		if (!this.nextButton.activeSelf)
		{
			return;
		}
		SimpleSpriteButton component = this.nextButton.GetComponent<SimpleSpriteButton>();
		if (component != null && !component.IsEnable())
		{
			return;
		}
		if (this.options.nextButtonPressed != null)
		{
			this.options.nextButtonPressed(param);
		}
	}

	public void SetBackButtonState(bool enabled)
	{
		// Disabled greys the label and enabled restores it to white.
		UIButtonColor.State state = (!enabled) ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal;
		Color color = (!enabled) ? Color.grey : Color.white;
		SimpleButtonUtility.SetState(this.backButton, state);
		UILabel component = this.backButton.transform.FindChild("Label").GetComponent<UILabel>();
		component.color = color;
		Transform transform = this.nextButton.transform.FindChild("Light");
		if (transform != null)
		{
			transform.gameObject.SetActive(enabled);
		}
	}

	public void SetNextButtonState(bool enabled)
	{
		SimpleButtonBase component = this.nextButton.GetComponent<SimpleButtonBase>();
		if (component != null)
		{
			component.SetEnable(enabled, true, false);
		}
		Transform transform = this.nextButton.transform.FindChild("Light");
		if (transform != null)
		{
			transform.gameObject.SetActive(enabled);
		}
	}

	public void DisableMiddleButton()
	{
		if (this.middleButton != null)
		{
			SimpleSpriteButton component = this.middleButton.GetComponent<SimpleSpriteButton>();
			if (component != null)
			{
				component.SetEnable(false, true, true);
			}
		}
	}

	/// <summary>
	/// Unlike DisableBackNextButtons, this also disables the middle button, both its component and
	/// its color state.
	/// </summary>
	public void DisableFooterButtons()
	{
		this.SetBackButtonState(false);
		SimpleSpriteButton component = this.middleButton.GetComponent<SimpleSpriteButton>();
		if (component != null)
		{
			component.SetEnable(false, true, false);
		}
		SimpleButtonUtility.SetState(this.middleButton, UIButtonColor.State.Disabled);
		this.SetNextButtonState(false);
	}

	public void DisableBackNextButtons()
	{
		this.SetBackButtonState(false);
		this.SetNextButtonState(false);
	}

	/// <summary>
	/// Reverses DisableFooterButtons for all three buttons.
	/// </summary>
	public void EnableFooterButtons()
	{
		this.SetBackButtonState(true);
		SimpleSpriteButton component = this.middleButton.GetComponent<SimpleSpriteButton>();
		if (component != null)
		{
			component.SetEnable(true, true, false);
		}
		SimpleButtonUtility.SetState(this.middleButton, UIButtonColor.State.Normal);
		this.SetNextButtonState(true);
	}

	/// <summary>
	/// The back key is handled only when this footer has not disabled it and DetectBackKey also
	/// allows it.
	/// </summary>
	private bool CheckEnable()
	{
		return !this.IsBackKeyDisable && DetectBackKey.CheckEnable();
	}

	private void Update()
	{
		// Cleared first each frame so one back request per frame can pass.
		this.bBackInFrame = false;
		if (!this.CheckEnable())
		{
			return;
		}
		if (!DetectBackKey.IsBackKey())
		{
			return;
		}
		// The back button wins if it is visible, has a callback and WidgetPlayerListDetail is not
		// active. Otherwise next fires only when there is no middle callback, and middle only when
		// there is no next callback. Example: with next and middle callbacks both set and no back
		// callback, the back key does nothing.
		if (this.backButton.activeSelf && this.options.backButtonPressed != null && !WidgetPlayerListDetail.IsActive())
		{
			// The key path calls the handler directly instead of tapping the button, so it plays
			// the matching sound itself.
			SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Back);
			this.OnClickBack(this.backButton);
		}
		else if (this.nextButton.activeSelf && this.options.nextButtonPressed != null && this.options.middleButtonPressed == null)
		{
			SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Decide);
			this.OnClickNext(this.nextButton);
		}
		else
		{
			if (!this.middleButton.activeSelf || this.options.nextButtonPressed != null || this.options.middleButtonPressed == null)
			{
				return;
			}
			SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Decide);
			this.OnClickMiddle(this.middleButton);
		}
	}
}
