/*
 * Drives the shop tab of the home screen: four panel buttons, a rotating top banner, a main scout
 * banner with a highlight effect, an event label and "new" marks. Awake wires each panel button to
 * OnButtonPanel, passing the button's index as a ButtonType. BuildHomeBanners creates both banners
 * and the effect, and IsPostLoadReady reports true only once both banners have finished
 * downloading. Presses on the top banner and on the second panel both hand a BannerProperty to
 * SceneHome.ExecFromBannerRedirectType, while the other panels change scene or open the coin shop.
 * Setup refreshes the new marks, and HomeDataReady fills the event label from cached events.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;
using FOX3api;

namespace GameHome
{
public class ShopMenu : GameMenuBase
{
	[SerializeField] private GameObject topBanner;
	[SerializeField] private GameObject mainBanner;

	/// <summary>
	/// ボタンメニューの親になっている GameObject
	/// </summary>
	[SerializeField] private GameObject menuShopPanel;
	/// <summary>
	/// Order matters: the index of each entry becomes the ButtonType passed to OnButtonPanel, so
	/// entry 0 is Panel01 and entry 3 is Panel04.
	/// </summary>
	[SerializeField] private GameObject[] panelButtonsObjTbl;

	[SerializeField] private UILabel shopEventLabel;

	[SerializeField] private GameObject btn02_ef;
	[SerializeField] private GameObject btn02_ef_highlight;
	[SerializeField] private GameObject btn02_ef_ribbon;
	[SerializeField] private GameObject btn02_ef_label;
	[SerializeField] private UILabel btn02_ef_label_label;
	[SerializeField] private UILabel btn02_ef_ribbon_label;
	/// <summary>
	/// Built once in BuildHomeBanners and reused on later calls; its hasHeader decides whether the
	/// main banner shows its labels.
	/// </summary>
	private ButtonEffect btn02_effect;

	private Banner mainBannerWidget;
	private Banner shopBannerWidget;

	[SerializeField] private GameObject paidGachaPanelNewObj;
	[SerializeField] private GameObject freeGachaPanelNewObj;
	[SerializeField] private UILabel  freeGachaPanelNewLabel;
	[SerializeField] private GameObject shopPanelNewObj;

	/// <summary>
	/// ボタンのトランスフォーム配列、操作系の戻りから scale を戻すのに使う
	/// </summary>
	private List<Transform> buttonTransTbl;
	
	/// <summary>
	/// ボタンの種類のリストです.
	/// </summary>
	private enum ButtonType
	{
		Panel01 = 0,
		Panel02,
		Panel03,
		Panel04,
		Num
	};

	private void OnEnable()
	{
		// The list exists only after SetupButtons has run, so an enable before that changes
		// nothing.
		if (buttonTransTbl != null)
		{
			for (int i = 0; i < buttonTransTbl.Count; i++)
			{
				// キャラクター変更時に、EffectManager.CreateButtonEffect の
				// ボタンの拡大が戻らないのでこちらで対応する
				if (buttonTransTbl[i] != null)
				{
					buttonTransTbl[i].localScale = Vector3.one;
				}
			}
		}
	}

	// Use this for initialization
	private void Awake () 
	{
		SetupButtons();
	}

	public void SetupButtons()
	{
		buttonTransTbl = new List<Transform>();

        for( int i = 0; i < panelButtonsObjTbl.Length; i++ )
		{
			// Null slots are skipped but i still advances, so each remaining button keeps the
			// ButtonType of its slot, and buttonTransTbl then holds fewer entries than the array.
			if (panelButtonsObjTbl[i] == null)
			{
				continue;
			}

			// ボタンのトランスフォームを格納
			buttonTransTbl.Add(panelButtonsObjTbl[i].transform);

			// The boxed ButtonType given here comes back to OnButtonPanel as its param when the
			// button is pressed.
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
				panelButtonsObjTbl[i],
				OnButtonPanel,
				(ButtonType)i
			);
		}
	}

	public override void BuildHomeBanners()
	{
		Banner.Options options1;
		options1 = new Banner.Options();
		options1.bannerProperties = EventProxy.instance.GetHomeBannerSortedList(Banner.BANNER_TYPE.GACHA_TOP);
		options1.autoExecSceneChange = false;	// SceneHome のホーム画面遷移を抑制
		options1.autoExecWebView = true;		// banner に WebView 処理を任せる
		options1.onPressed = OnPressedTopBanner;
		options1.intervalSec = 4.0f;
		shopBannerWidget = Banner.Create(topBanner, options1);

		// Created only on the first call, so rebuilding the banners keeps the same effect object.
		if (btn02_effect == null)
		{
			btn02_effect = new ButtonEffect(
				btn02_ef,
				btn02_ef_highlight,
				btn02_ef_ribbon,
				btn02_ef_label,
				btn02_ef_label_label,
				btn02_ef_ribbon_label
			);
		}

		btn02_effect.Setup(Banner.BANNER_TYPE.GACHA_TOP);

		Banner.Options options2;
		options2 = new Banner.Options();
		options2.bannerProperties = EventProxy.instance.GetHomeScoutMainBannerSortedList();
		options2.autoExecSceneChange = false;	// SceneHome のホーム画面遷移を抑制
		options2.autoExecWebView = false;		// バナーの処理に任せる
		// Read after Setup above, so the main banner shows its own labels only when the effect
		// reports no header.
		options2.labelEnabled = !btn02_effect.hasHeader;
		mainBannerWidget = Banner.Create(mainBanner, options2);
	}

	/// <summary>
	/// Both banners must exist, so this stays false until BuildHomeBanners has run, and after that
	/// until both have finished their texture downloads.
	/// </summary>
	public override bool IsPostLoadReady()
	{
		// バナー双方の、テクスチャダウンロード完了を待つ
		if (shopBannerWidget != null &&
			mainBannerWidget != null &&
			shopBannerWidget.IsDownloadCompleted &&
			mainBannerWidget.IsDownloadCompleted)
		{
			return true;
		}

		return false;
	}
	
	// Update is called once per frame
	private void Update () 
	{
		
	}

	/// <summary>
	/// ショップトップのバナークリック時の処理
	/// </summary>
	private void OnPressedTopBanner(ConfigRedirectType redirectType, object param)
	{
		GameObject sceneObj;
		// The current scene's SceneHome is looked up at press time rather than cached.
		sceneObj = SingletonMono<SceneManager>.instance.GetNowSceneGameObject();
		SceneHome sceneHome = sceneObj.GetComponent<SceneHome>();

		// A direct cast: param must be a BannerProperty or null, otherwise an InvalidCastException
		// is thrown.
		BannerProperty bannerProp = (BannerProperty)param;

		sceneHome.ExecFromBannerRedirectType(redirectType, bannerProp);
	}


	/// <summary>
	/// 他メニューからの戻りなどで、
	/// メニューUIを初期化する必要がある場合はオーバーライドして実装
	/// </summary>
	public override void ReInitMenu()
	{
	}

	private void OnButtonPanel( object param )
	{
		DebugUtils.Log("ShopMenu:"+DebugUtils.GetMethod() + " " + param, DebugUtils.Hockey.SEND_NEVER );

		GameObject sceneObj;
		sceneObj = SingletonMono<SceneManager>.instance.GetNowSceneGameObject();
		SceneHome sceneHome = sceneObj.GetComponent<SceneHome>();

		// param is the boxed ButtonType given in SetupButtons; unboxing it to int is allowed
		// because int is the enum's underlying type.
		ButtonType type = (ButtonType)((int)( param ));
		switch( type )
		{
			case ButtonType.Panel01:
                break;
			case ButtonType.Panel02:
				// スカウトバナー
				// チュートリアル未クリアの場合、無料ガチャに遷移する
				if (TutorialProxy.instance.IsTutorialFinished == false)
				{
					sceneHome.ChangeScene(SceneManager.SceneName.ShopGachaFree);
				}
				else if (mainBannerWidget != null)
				{
                    // Uses whichever banner the main banner is showing now; if that is null, the
                    // press does nothing and the effect is not submitted.
                    BannerProperty bannerProp = mainBannerWidget.GetNowBannerProperty();
                    if (bannerProp != null)
				    {
					    sceneHome.ExecFromBannerRedirectType(bannerProp.GetRedirectType(), bannerProp);

					    btn02_effect.onSubmit();
				    }
				}
				break;
			case ButtonType.Panel03:
                sceneHome.ChangeScene(SceneManager.SceneName.ShopGachaFree);
                break;
			case ButtonType.Panel04:
                // Opens the shop in coin mode instead of changing scene.
                sceneHome.InitShop(ShopProxy.Mode.Coin);
                break;
		}
	}


	public void HomeDataReady()
	{
		SetupEventLabels();
	}
	
	/// <summary>
	/// ショップコインパックイベント用のラベル表示を行う
	/// </summary>
	private void SetupEventLabels()
	{
		// When several shop events are cached, each one overwrites the label, so the last one's
		// title stays; with none, the label and its parent keep their current state.
		var shopEvents = EventProxy.instance.GetCachedEvents().events.shopEvents;
		foreach (ClientShopEvent shopEvent in shopEvents)
		{
			shopEventLabel.text = shopEvent.titleText;

			// 表示領域もアクティベート
			shopEventLabel.transform.parent.gameObject.SetActive(true);
		}
	}


	public override void Setup()
	{
		SetNewMarkOnPanel();
	}

	void SetNewMarkOnPanel()
	{
		// Each mark is optional: a null reference just leaves that panel without a mark.
		if(paidGachaPanelNewObj != null)
		{
			bool isNew = HomeProxy.instance.CheckNewGachaButton();
			paidGachaPanelNewObj.SetActive(isNew);
		}

		if(freeGachaPanelNewObj != null)
		{
			int count = HomeProxy.instance.GetGachaTieckNumForNewMark();
			// Example: a count of 3 shows the mark with "3", while 0 or a negative count hides it.
			if(0 < count)
			{
				freeGachaPanelNewObj.SetActive(true);
				freeGachaPanelNewLabel.text = count.ToString();
			}
			else
			{
				freeGachaPanelNewObj.SetActive(false);
			}
		}
		if(shopPanelNewObj != null)
		{
			bool isNew = HomeProxy.instance.CheckNewCampainButton();
			shopPanelNewObj.SetActive(isNew);
		}
	}
}
}
