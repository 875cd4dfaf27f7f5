/*
 * Serial code entry panel for one event. Setup instantiates the prefab, attaches this component
 * and calls Init, which sets the title, hooks the submit button and filters the input on every
 * change. Submitting sends the event id and the entered text to SocialProxy.
 */
using UnityEngine;

/// <summary>
/// シリアルコード入力ウィジェット
/// </summary>
public class WidgetSerialCode : MonoBehaviour
{
	/// <summary>
	/// イベントID
	/// </summary>
	private int eventId;
	
	private UIInput input;
	
	public static void Setup(GameObject goTable, string eventName, int eventId)
	{
		GameObject goPrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneHomeSerialCode/WidgetSerialCode.prefab");
		GameObject rootGO = NGUITools.AddChild(goTable, goPrefab);
		// The component is added here rather than taken from the prefab, and Init must follow
		// because the new component has no event id or input yet.
		WidgetSerialCode widgetSerialCode = rootGO.AddComponent<WidgetSerialCode>();
		widgetSerialCode.Init(eventName, eventId);
	}
	
	public void Init(string eventName, int eventId)
	{
		this.eventId = eventId;
		
		// Init expects frame/friendID with BtnSubmit and InputBox children, plus base/textLayer
		// with a UILabel; a missing one throws NullReferenceException.
		Transform modalWindow = transform.FindChild("frame/friendID");
		
		GameObject btnSubmit = modalWindow.FindChild("BtnSubmit").gameObject;
		Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(btnSubmit, OnClickSubmit, null);

		GameObject goTitle = gameObject.transform.FindChild("base/textLayer").gameObject;
		goTitle.GetComponent<UILabel>().text = eventName;
		
		input = modalWindow.FindChild("InputBox").gameObject.GetComponent<UIInput>();
		EventDelegate.Add(input.onChange, OnChangeInput);
	}
	
	/// <summary>
	/// 送信ボタンクリック
	/// </summary>
	private void OnClickSubmit(object param)
	{
		GameObject label = gameObject.transform.FindChild("frame/friendID/InputBox/Label").gameObject;
		
		var SocialProxy = Torravan.SingletonMono<SocialProxy>.instance;
		// The submitted text is read from the input box's Label child rather than from
		// input.value.
		SocialProxy.SetSerialCode(eventId, label.GetComponent<UILabel>().text);
	}
	
	private void OnChangeInput()
	{
		string str = input.value;
		
		var TutorialProxy = Torravan.SingletonMono<TutorialProxy>.instance;
		// ValidateCharsANK may rewrite str through ref; the input is updated only when it returns
		// true, otherwise the typed value stays as it is.
		if( TutorialProxy.ValidateCharsANK(ref str) ) input.value = str;
	}
}
