/*
 * Wraps a UIButton so that a press-and-release ends in a single click callback. Init picks the
 * target object (a child named "Button" if there is one, otherwise this object) and routes its
 * click, hover-out, press and release events to the _On* handlers. A press clears the click and
 * release flags and shrinks the object to ScaleValue. A release runs the release callback, tweens
 * back to ScaleRelease and marks the release, while a click marks isClick. Update fires the sound,
 * the click callback and the optional one-shot disable only once both flags are set, then clears
 * them. SetEnable switches the UIButton, dims the child widgets and shows or hides an optional
 * "LightAnimOnEnter" animator. Init must run before any method that touches button or btnCollider.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Torravan
{
	/// <summary>
	/// The required BoxCollider belongs to this object, but btnCollider is read from buttonObj,
	/// which is the "Button" child when one exists.
	/// </summary>
	[RequireComponent(typeof(BoxCollider))]
	public class SimpleButtonBase : MonoBehaviour
	{
		/// <summary>
		/// By default a press shrinks the object to 95% over 0.05 s and a release returns it to
		/// 100%.
		/// </summary>
		public const float defaultScaleValue = 0.95f;
		public const float defaultScaleRelease = 1.0f;
		public const float defaultDuration = 0.05f;
		public enum ClickAction { None, Scale, }
		/// <summary>
		/// Every callback receives the param stored by Init or SetCallbackParam.
		/// </summary>
		public delegate void buttonCallBack(object param);
		private buttonCallBack clickCallback;
		private buttonCallBack pressCallback;
		private buttonCallBack releaseCallback;
		private object param;
		/// <summary>
		/// When set, each fired click calls SetEnable(false), so the button works once until it is
		/// enabled again.
		/// </summary>
		private bool onceClick;
		private bool sendDisableOnClick;
		/// <summary>
		/// Saved in Init so SetOnceClick and SetSendDisableOnClick can put the hover sprite back.
		/// </summary>
		private string orginalButtonHoverSprite;
		/// <summary>
		/// When false, SetEnable leaves child widget colours alone; Init sets it back to true.
		/// </summary>
		public bool useDisableColor;

		public UIButton button { get; protected set; }
        protected BoxCollider btnCollider;
		// inspector
		public ClickAction clickAction = ClickAction.Scale;
		[SerializeField] private float scaleValue = defaultScaleValue;
		[SerializeField] private float scaleRelease = defaultScaleRelease;
		public SoundLabel.SEEvent soundLabel = SoundLabel.SEEvent.Decide;

		public float ScaleValue
		{
			set { this.scaleValue = value; }
			get { return this.scaleValue; }
		}

		public float ScaleRelease
		{
			set { this.scaleRelease = value; }
			get { return this.scaleRelease; }
		}

		/// <summary>
		/// Assigned in every instance's Update and in press and release handlers, so it holds
		/// whichever button touched it last.
		/// </summary>
		public static SimpleButtonBase current = null;

		/// <summary>
		/// Falls back to white before Init has found the button.
		/// </summary>
		public Color DefaultColor { get { return button == null ? Color.white : button.defaultColor; } }
		public Color DisabledColor { get { return button == null ? Color.white : button.disabledColor; } }

		/// <summary>
		/// Filled when the button is disabled and read back, then cleared, when it is enabled.
		/// </summary>
		private Dictionary<int, Color> previousWidgetColors = new Dictionary<int, Color>(); // Dictionary of UIWidget instance id and its original color
		private Dictionary<int, Color> previousWidgetEffectColors = new Dictionary<int, Color>(); // Dictionary of UIWidget instance id and its original color

		/// <summary>
		/// Update fires a click only when isRelease and isClick are both true; a new press clears
		/// both.
		/// </summary>
		private bool isRelease = false;
		private bool isClick = false;

		private GameObject buttonObj = null;
		private Animator animLightAnimOnEnter = null;
		/// <summary>
		/// Keeps the "Start" animation to one play per enabled period; disabling resets it.
		/// </summary>
		private bool isPlayedAnimLightAnimOnEnter = false;

		public virtual void Init(buttonCallBack clickCallback, object param)
		{
			this.clickCallback = clickCallback;
			SetCallbackParam(param);
			onceClick = false;
            sendDisableOnClick = false;
            useDisableColor = true;

            Transform t = this.transform.FindChild("Button");
			UIEventTrigger trigger;

			buttonObj = gameObject;
			if (t != null)
			{
				buttonObj = t.gameObject;
			}

			button = buttonObj.GetComponent<UIButton>();
            // Init always resets the tween duration to 0.05 s, so SetPressTween or
            // SetTweenDuration must be called after Init to take effect.
            button.duration = defaultDuration;
            btnCollider = buttonObj.GetComponent<BoxCollider>();

			trigger = buttonObj.GetComponent<UIEventTrigger>();
			if (trigger == null)
			{
				trigger = buttonObj.AddComponent<UIEventTrigger>();
			}
			// Handlers are bound by method name, so renaming _OnClick, _OnHoverOut, _OnPress or
			// _OnRelease breaks the binding.
			EventDelegate ed = new EventDelegate(this, "_OnClick");
			// Each list is cleared before adding, so calling Init again leaves one handler per
			// event instead of stacking them.
			trigger.onClick.Clear();
			trigger.onClick.Add(ed);
			ed = new EventDelegate(this, "_OnHoverOut");
			trigger.onHoverOut.Clear();
			trigger.onHoverOut.Add(ed);
			ed = new EventDelegate(this, "_OnPress");
			trigger.onPress.Clear();
			trigger.onPress.Add(ed);
			ed = new EventDelegate(this, "_OnRelease");
			trigger.onRelease.Clear();
			trigger.onRelease.Add(ed);

			// A white hover tint keeps hovering from changing the colour.
			button.hover = Color.white;

			orginalButtonHoverSprite = button.hoverSprite;

			isRelease = false;
			isClick = false;

			// If the screen transition has already finished, the light animation plays now;
			// otherwise OnTransitionOutFinish starts it later.
			if (TransitionManager.instance != null && TransitionManager.instance.GetTransitionStatus() == TransitionBase.Status.TransitionFinish)
			{
				PlayAnimLightAnimOnEnter();
			}
		}
		public virtual void Start() { }

		public virtual void Update()
		{
			current = this;

			// Trace: press clears both flags, release sets isRelease, click sets isClick; the next
			// Update sees both, fires once, then clears them.
			if (isRelease && isClick)
			{
				if (null != SoundProxy.instance && SoundLabel.SEEvent.None != soundLabel)
				{
					SoundProxy.instance.PlaySoundEffect(soundLabel);
				}
				// The object is handed over before the callback runs, so the callback already sees
				// it.
				if (sendDisableOnClick)
				{
					HttpSendRequest.DisableButtonObject = this.gameObject;
				}
				if (null != clickCallback)
				{
					clickCallback(param);
				}
				if (onceClick)
				{
					// Not immediate and not forced, so this returns early if the button is already
					// disabled.
					SetEnable(false, false, false);
				}

				isRelease = false;
				isClick = false;
			}
		}
		public void SetClickCallback(buttonCallBack callback)
		{
			clickCallback = callback;
		}
		public void SetPressCallback(buttonCallBack callback)
		{
			pressCallback = callback;
		}
		public void SetReleaseCallback(buttonCallBack callback)
		{
			releaseCallback = callback;
		}

		public void _OnClick()
		{
			if (false == enabled)
			{
				return;
			}

			isClick = true;
		}
		public void _OnHoverOut()
		{
		}
		public void _OnPress()
		{
			// current is set before the enabled check, so even a disabled button becomes current.
			current = this;

			if (false == enabled)
			{
				return;
			}
			if (null != pressCallback)
			{
				pressCallback(param);
			}

			// Clearing here drops any click that Update had not yet handled.
			isRelease = false;
			isClick = false;

			if (clickAction == ClickAction.Scale)
			{
				var value = new Vector3(scaleValue, scaleValue, scaleValue);
				TweenScale tween_scale = TweenScale.Begin(gameObject, button.duration, value);
				// Removes completion callbacks from the returned tween so none run when the press
				// tween ends.
				tween_scale.onFinished.Clear();
			}
		}
		public void _OnRelease()
		{
			current = this;
			if (false == enabled)
			{
				return;
			}
			if (null != releaseCallback)
			{
				releaseCallback(param);
			}
			if (clickAction == ClickAction.Scale)
			{
				var value = new Vector3(scaleRelease, scaleRelease, scaleRelease);
				TweenScale.Begin(gameObject, button.duration, value);
			}

			// The release is marked at once, not when the scale tween finishes.
			OnFinishRelease();
		}

		/// <summary>
		/// Mirrors this component's enabled state onto the UIButton.
		/// </summary>
		void OnDisable()
		{
			if (button)
			{
				button.enabled = false;
			}
		}
		void OnEnable()
		{
			if (button)
			{
				button.enabled = true;
			}
		}

		public void OnFinishRelease()
		{
			isRelease = true;
		}

		//
		// custom methods
		//
		public void SetCallbackParam(object param)
		{
			this.param = param;
		}

		/// <summary>
		/// Changes only the press scale and the shared duration; the release scale stays as it is.
		/// </summary>
		public void SetPressTween(float scale = 0.95f, float duration = 0.05f)
		{
			scaleValue = scale;
			button.duration = duration;
		}

		// _OnPressの方はスケーリングを行わずDurationを操作する場合
		public void SetTweenDuration(float duration = 0.05f)
		{
			button.duration = duration;
		}

		public void SetColliderEnable(bool flag) {
            btnCollider.enabled = flag;
        }

	    public bool IsColliderEnable()
	    {
	        return btnCollider.enabled;
	    }

        /// <summary>
        /// Counts as enabled only when the UIButton is enabled and a collider on the same object
        /// exists and is enabled.
        /// </summary>
        static bool IsButtonEnabled(UIButton button)
        {
            if (!button.enabled)
            {
                return false;
            }

            var collider = button.gameObject.GetComponent<Collider>();
            return collider && collider.enabled;
        }

		public virtual void SetEnable(bool flag, bool immediate = false, bool isForce = false)
		{
			// Skips work when the state already matches, unless isForce; for example,
			// SetEnable(false) on a button whose collider is off returns without dimming.
			if (!isForce && IsButtonEnabled(button) == flag)
			{
				return;
			}

			button.isEnabled = flag;

			if (useDisableColor)
			{
				// isForce is also passed on as includeInactive, so a forced call reaches inactive
				// child widgets too.
				ChangeWidgetColors(flag, isForce);
			}

			SetActiveAnimLightAnimOnEnter(flag);

			// Immediate applies the Normal or Disabled state straight away instead of through a
			// colour transition.
			if (immediate)
			{
				if (flag)
				{
					button.SetState(UIButtonColor.State.Normal, true);
				}
				else
				{
					button.SetState(UIButtonColor.State.Disabled, true);
				}
			}
		}
		public bool IsEnable() { return button.isEnabled; }

		public void SetAnchor(Transform t)
		{
			var _widget = GetComponent<UIWidget>();
			if (_widget != null)
			{
				NGUIUtil.SetAnchor(_widget, t, UIRect.AnchorUpdate.OnEnable);
			}
		}

		public void SetSendDisableOnClick(bool sw)
		{
			sendDisableOnClick = sw;
			if (sendDisableOnClick)
			{
				// Both this and SetOnceClick show the pressed sprite on hover; turning either off
				// restores the hover sprite saved in Init.
				button.hoverSprite = button.pressedSprite;
			}
			else
			{
				button.hoverSprite = orginalButtonHoverSprite;
			}
		}
		public void SetOnceClick(bool sw)
		{
			onceClick = sw;
			if (onceClick)
			{
				button.hoverSprite = button.pressedSprite;
			}
			else
			{
				button.hoverSprite = orginalButtonHoverSprite;
			}
		}

		void OnSpawned()
		{
			// Clears the shared DisableButtonObject and re-enables the button without forcing.
			HttpSendRequest.DisableButtonObject = null;
			SetEnable(true);
		}

		private void ChangeWidgetColors(bool enabled, bool isForce)
		{
			if (enabled == false)
			{
				previousWidgetColors.Clear();
				previousWidgetEffectColors.Clear();

				foreach (UIWidget widget in gameObject.GetComponentsInChildren<UIWidget>(isForce))
				{
					// Widgets that carry a UIButton are skipped because the UIButton drives their
					// colour.
					if (widget.GetComponent<UIButton>() != null)
					{
						continue;
					}

					int instId = widget.GetInstanceID();

					// Pure black widgets are neither recorded nor tinted, so they stay black after
					// re-enabling.
					if (Color.black != widget.color)
					{
						previousWidgetColors.Add(instId, widget.color);
						widget.color = DisabledColor;
					}

					UILabel label = widget.GetComponent<UILabel>();
					if (label != null)
					{
						previousWidgetEffectColors.Add(instId, label.effectColor);
						// The multiplication is per channel: effect (1,1,1,1) times disabled
						// (0.5,0.5,0.5,1) gives (0.5,0.5,0.5,1).
						label.effectColor *= DisabledColor;
					}
				}
			}
			else
			{
				// Only widgets recorded at disable time get their colours back; all others keep
				// their current colour.
				foreach (UIWidget widget in gameObject.GetComponentsInChildren<UIWidget>(isForce))
				{
					int instId = widget.GetInstanceID();
					if (previousWidgetColors != null && previousWidgetColors.ContainsKey(instId))
					{
						widget.color = previousWidgetColors[instId];
					}

					if (previousWidgetEffectColors != null && previousWidgetEffectColors.ContainsKey(instId))
					{
						UILabel label = widget.GetComponent<UILabel>();
						if (label != null)
						{
							label.effectColor = previousWidgetEffectColors[instId];
						}
					}
				}

				previousWidgetColors.Clear();
				previousWidgetEffectColors.Clear();
			}
		}

		private void SetActiveAnimLightAnimOnEnter(bool flag)
		{
			// Enabling activates the animator object and plays it; disabling hides it and clears
			// the played flag so the next enable plays it again.
			TakeAnimLightAnimOnEnter();

			if (animLightAnimOnEnter != null)
			{
				animLightAnimOnEnter.gameObject.SetActive(flag);
				if (flag == true)
				{
					PlayAnimLightAnimOnEnter();
				}
				else
				{
					isPlayedAnimLightAnimOnEnter = false;
				}
			}
		}

		private void TakeAnimLightAnimOnEnter()
		{
			// The lookup runs lazily and is cached; once an animator is found it is never looked
			// up again.
			if (animLightAnimOnEnter == null && buttonObj != null)
			{
				Transform animLightTrans = buttonObj.transform.FindChild("LightAnimOnEnter");
				if (animLightTrans != null)
				{
					animLightAnimOnEnter = animLightTrans.GetComponent<Animator>();
				}
			}
		}

		private void PlayAnimLightAnimOnEnter()
		{
			if (!isPlayedAnimLightAnimOnEnter)
			{
				TakeAnimLightAnimOnEnter();
				// Plays only while the button is enabled, and the played flag stops repeat plays.
				if (button != null && button.isEnabled && animLightAnimOnEnter != null)
				{
					animLightAnimOnEnter.Play("Start");
					isPlayedAnimLightAnimOnEnter = true;
				}
			}
		}

		public void OnTransitionOutFinish()
		{
			PlayAnimLightAnimOnEnter();
		}
	}
}
