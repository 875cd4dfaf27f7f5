/*
 * A two-state toggle button that shows its "On" or "Off" child, flips its value on each click and
 * reports only real changes through a callback. Setup requires the component on the object, and it
 * must run before use because Init finds the children and registers the click.
 */
using UnityEngine;

using Torravan;

public class OptionToggleButton : MonoBehaviour
{
	public delegate void OnChangedDelegate(bool value);

	private bool _value;
	private OnChangedDelegate callback;

	private GameObject goOn;
	private GameObject goOff;

	public bool value {
		get { return _value; }
		set {
			SetValue(value);
		}
	}

	public static void Setup(GameObject gameObject, OnChangedDelegate callback, bool initialValue)
	{
		OptionToggleButton toggle = gameObject.GetComponent<OptionToggleButton>();
		toggle.Init(initialValue, callback);
	}

	private void Init(bool initialValue, OnChangedDelegate callback)
	{
		this.callback = callback;

		Transform obj = gameObject.transform;
		goOn = obj.FindChild("On").gameObject;
		goOff = obj.FindChild("Off").gameObject;

		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(gameObject, OnClick, null);

		// The start value is set directly rather than through SetValue, so setup does not fire the
		// callback.
		_value = initialValue;
		SetDisplay();
	}

	private void OnClick(object param)
	{
		value = !value;
	}

	private void SetValue(bool value)
	{
		// Assigning the value it already has does nothing and calls no callback.
		if (_value != value) {
			_value = value;
			SetDisplay();

			if (callback != null) {
				callback(value);
			}
		}
	}

	private void SetDisplay()
	{
		if (_value) {
			goOn.SetActive(true);
			goOff.SetActive(false);
		}else{
			goOn.SetActive(false);
			goOff.SetActive(true);
		}
	}
}
