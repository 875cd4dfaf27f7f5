/*
 * Option panel that binds sound, notification, graphics quality and account buttons to GameOptions
 * and related managers. Create instantiates the prefab and calls Init, which wires every button
 * and seeds the toggles from the stored options. Init must run before Update, because Update
 * forwards to the clear-cache sequence that Init creates. The clear-cache, restore and rename
 * actions all change scene through the callback supplied in InitParam.
 */
using System.Collections.Generic;
using UnityEngine;
using Torravan;

/// <summary>
/// オプションウィジェット
/// </summary>
public class WidgetOption : MonoBehaviour
{
	/// <summary>
	/// 初期パラメーター
	/// </summary>
	public class InitParam
	{
		/// <summary>
		/// コールバック：シーン変更
		/// </summary>
		public OnChangeScene callback;

		/// <summary>
		/// 作成
		/// </summary>
		public static InitParam Create(OnChangeScene callback)
		{
			return new InitParam(){ callback = callback};
		}
	}

	/// <summary>
	/// シーン変更コールバックデリゲート
	/// </summary>
	public delegate void OnChangeScene(SceneManager.SceneName scene);

	/// <summary>
	/// ボタン名
	/// </summary>
	private const string btnName_Selected = "Btn_BtnBg31";
	private const string btnName_Pressed_Selected = "Btn_BtnBg31_2";
	private const string btnName_Normal = "Btn_BtnBg25";
	private const string btnName_Pressed_Normal = "Btn_BtnBg25_2";

	public GameObject btnBGM;
	public GameObject btnSE;
	public GameObject btnRestore;
	public GameObject btnPassword;
	public GameObject btnClearCache;
	public GameObject btnChangeName;
	public GameObject btnGraphicsHigh;
	public GameObject btnGraphicsMid;
	public GameObject btnGraphicsLow;

	public GameObject btnPNs;
	public GameObject btnLNs;

	// ボタンUIハンドル
	private SimpleSpriteButton uibtnGraphicsHigh;
	private SimpleSpriteButton uibtnGraphicsMid;
	private SimpleSpriteButton uibtnGraphicsLow;
	
	/// <summary>
	/// シーン変更コールバック
	/// </summary>
	private OnChangeScene changeScene;
	
	/// <summary>
	/// Created in Init and advanced every frame from Update; when it finishes, it sends the player
	/// to the title scene.
	/// </summary>
	private ClearCacheSeqence clearCacheSequence;
	
	public static WidgetOption Create(GameObject goTable, InitParam initParam)
	{
		GameObject goPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneHomeOption/WidgetOption.prefab");
		GameObject rootGO = NGUITools.AddChild(goTable, goPrefab);
		// The prefab must already carry a WidgetOption component, because this method does not add
		// one.
		WidgetOption inst = rootGO.GetComponent<WidgetOption>();
		inst.Init(initParam);
		return inst;
	}
	
	public void Init(InitParam initParam)
	{
		// The lambda reads changeScene only when the sequence finishes, so assigning the field on
		// the next line is early enough.
		clearCacheSequence = new ClearCacheSeqence(gameObject,
			() => {
				changeScene(SceneManager.SceneName.Title);
			});
		
		changeScene = initParam.callback;

		// A toggle starts on when its stored volume is above zero, which matches the 1 or 0
		// written by the click handlers.
		OptionToggleButton.Setup(btnBGM, OnClickBGM, GameOptions.BGMVolume > 0f);
		OptionToggleButton.Setup(btnSE, OnClickSE, GameOptions.SEVolume > 0f);
		
		OptionToggleButton.Setup(btnPNs, OnClickPNs, GameOptions.AllowPushNotifications);
		OptionToggleButton.Setup(btnLNs, OnClickLNs, GameOptions.AllowLocalNotifications);
		
		Torravan.SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(btnRestore, OnClickRestore, null);
		Torravan.SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(btnPassword, OnClickPassword, null);
		Torravan.SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(btnClearCache, OnClickClearCache, null);
		Torravan.SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(btnChangeName, OnClickChangeName, null);
		// Each quality button carries its ConfigGraphicsQuality as the click parameter, so one
		// handler serves all three.
		uibtnGraphicsHigh = Torravan.SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(btnGraphicsHigh, OnClickGraphics, FOX3api.ConfigGraphicsQuality.HIGH);
		uibtnGraphicsMid = Torravan.SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(btnGraphicsMid, OnClickGraphics, FOX3api.ConfigGraphicsQuality.MID);
		uibtnGraphicsLow = Torravan.SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(btnGraphicsLow, OnClickGraphics, FOX3api.ConfigGraphicsQuality.LOW);
		uibtnGraphicsHigh.useDisableColor = uibtnGraphicsMid.useDisableColor = uibtnGraphicsLow.useDisableColor = false;

		// Marks the currently stored quality as selected when the panel opens.
		RefreshAllGraphicsQualityButtons();
	}
	
	
	/// <summary>
	/// BGMボタンクリック
	/// </summary>
	private void OnClickBGM(bool value)
	{
		DebugUtils.Log("BGM:" + value);
		
		// ゲームオプションにBGM音量設定(ONなら1.0f,OFFなら0.0f)
		GameOptions.BGMVolume = value == true ? 1.0f : 0.0f;
		
		// サウンドにBGM音量変更
		SoundManager.instance.ChangeVolumeBgm(GameOptions.BGMVolume);
	}
	
	
	/// <summary>
	/// SEボタンクリック
	/// </summary>
	private void OnClickSE(bool value)
	{
		DebugUtils.Log("SE:" + value);
		
		// ゲームオプションにSE音量設定(ONなら1.0f,OFFなら0.0f)
		float volume = value == true ? 1.0f : 0.0f;
		GameOptions.SEVolume = volume;

		// オーディオソースの音量を直接変更
		List<AudioSource> AudioSources;
		// SE volume is written straight onto every 2D and 3D SE audio source SoundManager lists,
		// rather than through a single volume call as for BGM.
		AudioSources = SoundManager.instance.GetSe2dAudioSources();
		for(int i=0;i<AudioSources.Count;i++) AudioSources[i].volume = volume;
		AudioSources = SoundManager.instance.GetSe3dAudioSources();
		for(int i=0;i<AudioSources.Count;i++) AudioSources[i].volume = volume;
	}

	private void OnClickPNs(bool value)
	{
		GameOptions.AllowPushNotifications = value;
	}

	private void OnClickLNs(bool value)
	{
		GameOptions.AllowLocalNotifications = value;
	}

	private void OnClickGraphics(object param)
	{
		// Stores the new quality, redraws the three buttons so only the chosen one shows the
		// selected sprite, then calls LockFrameRate(true).
		GameOptions.GraphicsQuality = (FOX3api.ConfigGraphicsQuality)param;
		RefreshAllGraphicsQualityButtons();
		CommonUtils.LockFrameRate(true);
	}

	private void RefreshAllGraphicsQualityButtons()
	{
		var selected = GameOptions.GraphicsQuality;
		RefreshGraphicsQualityButton(uibtnGraphicsHigh, FOX3api.ConfigGraphicsQuality.HIGH == selected);
		RefreshGraphicsQualityButton(uibtnGraphicsMid, FOX3api.ConfigGraphicsQuality.MID == selected);
		RefreshGraphicsQualityButton(uibtnGraphicsLow, FOX3api.ConfigGraphicsQuality.LOW == selected);
	}

	private static void RefreshGraphicsQualityButton(SimpleSpriteButton button, bool selected)
	{
		if (selected) {
			button.SetSpriteName(btnName_Selected);
		} else {
			button.SetSpriteName(btnName_Normal);
			button.SetPressedSpriteName(btnName_Pressed_Selected);
		}
		// The selected button is disabled so it cannot be pressed again, while the other two stay
		// enabled.
		button.SetEnable(!selected);
	}

	/// <summary>
	/// 引き継ぎボタンクリック
	/// </summary>
	private void OnClickRestore(object param)
	{
		// Restore passes OnRestoreCallback, which resets MatchProxy and returns to the title
		// scene; the password store at OnClickPassword passes no callback.
		AccountManager uiAccount = AccountManager.Create(gameObject, OnRestoreCallback);
		uiAccount.Restore();
	}
	
	/// <summary>
	/// パスワード保管ボタンクリック
	/// </summary>
	private void OnClickPassword(object param)
	{
		AccountManager uiAccount = AccountManager.Create(gameObject, null);
		uiAccount.Store();
	}
	
	/// <summary>
	/// キャッシュ削除ボタンクリック
	/// </summary>
	private void OnClickClearCache(object param)
	{
		clearCacheSequence.Start();
	}
	
	/// <summary>
	/// Unity calls this every frame; it throws NullReferenceException if Init has not yet created
	/// clearCacheSequence.
	/// </summary>
	public void Update()
	{
		clearCacheSequence.Update();
	}
	
	public void OnApplicationQuit()
	{
		clearCacheSequence.OnApplicationQuit();
	}
	
	/// <summary>
	/// プロフィール名入力2ボタンクリック
	/// </summary>
	private void OnClickChangeName(object param)
	{
		changeScene(SceneManager.SceneName.TutorialInputName);
	}
	
	/// <summary>
	/// 引き継ぎコールバック
	/// </summary>
	private void OnRestoreCallback(object param)
	{
		MatchProxy.instance.Reset();
		changeScene(SceneManager.SceneName.Title);
	}
}
