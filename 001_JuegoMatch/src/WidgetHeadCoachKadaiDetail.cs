/*
 * Dialog showing the detail of one player kadai: its icon, name, category, description, ability
 * sprite and progress badges, plus the owning player's name, flag, icon and a stats pentagon
 * compared against the kadai reward. Create closes any dialog held in the static CurrentWidget,
 * stores the new one there, and Init loads the prefab through InitParam.Create, passes the back
 * and end callbacks to the base dialog, and fills both panels. The collision mask switched on in
 * Init is switched off again in EndDialogInCallback.
 */
using FOX3api;
using Torravan;
using UnityEngine;
using KadaiMenu;

/// <summary>
/// 課題 - ヘッドコーチ詳細。
/// </summary>
public class WidgetHeadCoachKadaiDetail : DialogBase
{
	/// <summary>
	/// ダイアログのInitParam。
	/// </summary>
	public class InitParam : DialogBase.InitParam
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public InitParam() {
		}
		
		/// <summary>
		/// ダイアログのInitParamを形成する。
		/// </summary>
		/// <returns>ダイアログのInitParam。</returns>
		public static WidgetHeadCoachKadaiDetail.InitParam Create()
		{
			WidgetHeadCoachKadaiDetail.InitParam param = new WidgetHeadCoachKadaiDetail.InitParam();
			// Only the custom prefab is set here; Init adds the callbacks afterwards.
			param.customPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneKadaiHeadCoach/WidgetHeadCoachKadaiDetail.prefab");
			return param;
		}
	}

	/// <summary>
	/// 選手課題。
	/// </summary>
	private KadaiProxy.PlayerKadai playerKadai;

	/// <summary>
	/// 今存在しているアイテムへの参照。
	/// </summary>
	public static WidgetHeadCoachKadaiDetail CurrentWidget { get; private set; }
	
	public static WidgetHeadCoachKadaiDetail Create(GameObject go, KadaiProxy.PlayerKadai playerKadai)
	{
		// A previously opened detail dialog is closed before a new one is made, so opening a
		// second kadai replaces the first.
		if (CurrentWidget != null) {
			CurrentWidget.Close();
		}

		var script = go.TryAddComponent<WidgetHeadCoachKadaiDetail>();
		// CurrentWidget is set before Init runs, so it already refers to this dialog while it is
		// being filled.
		CurrentWidget = script;
		script.Init(playerKadai);
		
		return script;
	}
	
	private void Init(KadaiProxy.PlayerKadai playerKadai)
	{
		var options					= WidgetHeadCoachKadaiDetail.InitParam.Create();
		options.callback			= OnClickBack;
		options.endDialogInCallback = EndDialogInCallback;
		// The base Init runs before the Show methods, which then look up children under dialog.
		Init (options);
		
		// Paired with the Off call in EndDialogInCallback.
		SingletonMono<Menu.MenuCollisionMask>.instance.On ();
	
		this.playerKadai = playerKadai;
		
		ShowKadaiInfo ();
		ShowPlayerInfo ();

		// depthのネストを深くするために親を移住
		ChangeParentResident ();
	}
	
	/// <summary>
	/// 課題情報を更新する。
	/// </summary>
	private void ShowKadaiInfo () {
		// 課題アイテム
		var kadaiObj = dialog.transform.FindChild ("Dialog/Kadai");
		var kadaiItem = KadaiItem.Create (kadaiObj.FindChild ("Icon").gameObject, playerKadai);
		// 一番下のパネルの下にしたいので移動
		kadaiItem.AdjustDepth (2);
		
		kadaiObj.FindChild ("Name").gameObject.GetComponent<UILabel> ().text = playerKadai.configKadaiItem.name;
		kadaiObj.FindChild ("Type").gameObject.GetComponent<UILabel> ().text = playerKadai.configKadaiItem.category;
		kadaiObj.FindChild ("Description").gameObject.GetComponent<UILabel> ().text = playerKadai.configKadaiItem.description;
		UISprite t = kadaiObj.FindChild ("AbilityType").gameObject.GetComponent<UISprite> ();
		string hexChar = string.Empty;
		// Maps the first primary stat to a sprite suffix, e.g. DRIBBLE gives "Pentagon_Dri"; any
		// other value leaves hexChar empty and the sprite is hidden.
		switch (playerKadai.configKadaiItem.primaryStat1Type) {
			case FOX3api.ConfigPlayerPrimaryParameter.PASS:	hexChar = "Pas";	break;
			case FOX3api.ConfigPlayerPrimaryParameter.DRIBBLE:	hexChar = "Dri";	break;
			case FOX3api.ConfigPlayerPrimaryParameter.SHOOT:	hexChar = "Sho";	break;
			case FOX3api.ConfigPlayerPrimaryParameter.DEFENSE:	hexChar = "Def";	break;
			case FOX3api.ConfigPlayerPrimaryParameter.PHYSICAL:	hexChar = "Phy";	break;
		}
		// 形から得られない場合
		if (string.IsNullOrEmpty (hexChar)) {
			// 消す
			t.gameObject.SetActive (false);

		} else {
			// ペンタゴンの文字に対応するスプライト表示
			t.spriteName = "Pentagon_" + hexChar;
		}
		
		
		// MSTと新規は完了時(playerが存在する時)のみ
		if (playerKadai.player == null) {
			// Without a player the Master and New badges are not changed.
			return;
		}
		
		// アイテム情報を取得
		bool isMST				= playerKadai.kadai.achieved;
		int progress 			= playerKadai.kadai.xp;
		
		// New means no experience yet and not achieved; achieved shows Master whatever xp is, e.g.
		// xp 0 with achieved true shows Master only.
		bool isNew				= progress==0 && !isMST;
		
		
		// もし上記の条件ならば、New,MSTを出す
		UISprite MST    = kadaiObj.FindChild ("Master").gameObject.GetComponent<UISprite>();
		UISprite New    = kadaiObj.FindChild ("New"   ).gameObject.GetComponent<UISprite>();
		
		MST.gameObject.SetActive(isMST);
		New.gameObject.SetActive(isNew);
	}
	
	/// <summary>
	/// 選手情報を更新する。
	/// </summary>
	private void ShowPlayerInfo () {
		// 選手のデータ
		var player = playerKadai.player;
		
		// 選手のオブジェクト
		var playerObj = dialog.transform.FindChild ("Dialog/Player");

		// 選手がnullならば消す
		if (player == null) {
			// With no player the whole player panel is hidden, and ShowKadaiInfo likewise skips
			// the badges.
			playerObj.gameObject.SetActive (false);
			return;
		}


		var playerData = PlayerProxy.instance.GetPlayerByConfigId (player.id);
		// 名前
		playerObj.FindChild ("Name").gameObject.GetComponent<UILabel> ().text = playerData.name;
		// 国
		var national = playerObj.FindChild ("NationalFlag").gameObject;
		var nationalOptions = new WidgetCommonFlag.Options ();
		nationalOptions.nationalityId = playerData.nationalityId;
		nationalOptions.width = 46;
		nationalOptions.height = 46;
		WidgetCommonFlag.Create (national, nationalOptions);
		
		// 選手アイコン
		PlayerItem.Create (playerObj.FindChild ("PlayerIcon").gameObject, player).SetTapMode (PlayerListWindow.TapMode.NONE);

		// ペンタゴン
		var pentagon = playerObj.FindChild ("SkillsPentagon").gameObject.GetComponent<SkillsPentagon> ();
		pentagon.Init();
		// Stats are taken for the player's first position.
		pentagon.SetParameters(PlayerProxy.instance.GetPlayerStatsInPosition(player, playerData.position1) );
		// The second pentagon colour is set to the bonus colour before the comparison below draws
		// the non-boosted stats against GetKadaiRewardValue.
		pentagon.PentagonColor2 = pentagon.BonusColor;
		
		// 報酬の検出。
		pentagon.SetParametersCompare (player.GetNonBoostedParameters(), KadaiProxy.instance.GetKadaiRewardValue(player, playerKadai, player.GetNonBoostedParameters()), true, false);
	}
	
	/// <summary>
	/// ダイアログのコールバック（閉じたとき）。
	/// </summary>
	/// <param name="param">不要。</param>
	public void EndDialogInCallback(object param) {
		// Paired with the On call in Init.
		SingletonMono<Menu.MenuCollisionMask>.instance.Off ();
	}

	/// <summary>
	/// ダイアログのdepth設定。
	/// </summary>
	/// <param name="depth">depth。</param>
	public void SetDepth (int depth) {
		// Sets notSet on NGUISetDepthUIPanel, then assigns the base panel depth directly.
		dialog.GetComponent<NGUISetDepthUIPanel> ().notSet = true;
		basePanel.depth = depth;
	}

	/// <summary>
	/// 閉じるボタンが押されたときのコールバック。
	/// </summary>
	/// <param name="param">渡されたパラメータ。</param>
	public void OnClickBack(object param)
	{
		// Close is the only action taken; CurrentWidget is left unchanged here.
		Close();
	}
}
