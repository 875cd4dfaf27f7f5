/*
 * Drives the rebirth screen: a target card, a material partner card, before and after
 * rebirth-count images, two stat pentagons, a success-rate gauge and a TP cost label. The owner
 * installs callbacks, and taps report "Target" or "Partner" through one string callback.
 * SetRebirthPlayer resets everything, and SetRebirthPartner then computes the preview. The
 * preview's after-stats come from RebirthProxy's rebirthPlayer, not from the partner passed in,
 * and are also stored in RebirthProxy.PreviewStats.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using FOX3api;

public class WidgetPlayerRebirth : MonoBehaviour
{
	private const int BAR_MAX_LENGTH = 155;

	/// <summary>
	/// プレーヤーのアイテムのコンポーネント.
	/// </summary>
	private PlayerItemBig playerItemBig;

	/// <summary>
	/// 素材プレイヤーのアイテム.
	/// </summary>
	private PlayerItemBig playerPartner;

	/// <summary>
	/// プレイヤー選択時のコールバック関数.
	/// </summary>
	private Action<string> callback;

	private Action executeCallback;

	private int previousRebirth;

	[SerializeField]
	private GameObject panelTitle;

	[SerializeField]
	private UITexture before;

	[SerializeField]
	private UITexture after;

	/// <summary>
	/// 五角形(処理前).
	/// </summary>
	[SerializeField]
	private SkillsPentagon pentagonBefore;

	/// <summary>
	/// 五角形(処理後).
	/// </summary>
	[SerializeField]
	private SkillsPentagon pentagonAfter;

	[SerializeField]
	private GameObject rebirthResultPanel;

	/// <summary>
	/// ゲッジバー.
	/// </summary>
	[SerializeField]
	private WidgetGaugeBar gaugeBar;
	private GameObject partnerBg;
	private bool isExecuting;

	/// <summary>
	/// Sets the gauge caption and initializes both pentagons.
	/// </summary>
	void Start()
	{
		this.gaugeBar.SetLabelText(LocalizationProxy.instance.GetKey("Awake.SuccessRate"));
		this.pentagonAfter.Init();
		this.pentagonBefore.Init();
	}

	/// <summary>
	/// 転生処理のためのプレイヤーを返す
	/// </summary>
	/// <returns></returns>
	public PlayerItemBig GetPlayerItemBig()
	{
		return this.playerItemBig;
	}

	/// <summary>
	/// 素材となるプレイヤーを返す
	/// </summary>
	/// <returns></returns>
	public PlayerItemBig GetPlayerPartner()
	{
		return this.playerPartner;
	}

	/// <summary>
	/// 進化対象のプレイヤーを設定する.
	/// </summary>
	/// <param name="player">プレイヤー</param>
	public void SetRebirthPlayer(Player player)
	{
		if (this.playerItemBig != null)
		{
			((ISpawnable)this.playerItemBig).Despawn();
			this.playerItemBig = null;
		}
		this.DespawnPartnerPlayer();
		GameObject prefabModel = this.transform.Find("player/LimitbreakPlayer").gameObject;
		this.playerItemBig = PlayerItemBig.Spawn(prefabModel, player,false);
		this.playerItemBig.AddTapCallback(this.OnTargetItemTapped);
		UIEventTrigger eventTrigger = this.transform.Find ("player/PartnerIcon").GetComponent<UIEventTrigger>();
		eventTrigger.onRelease.Clear ();
		eventTrigger.onRelease.Add (new EventDelegate(this.OnPartnerTapped));
		this.transform.Find("need_tp/requiredLabel").GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Training.RequiredPoints");

		this.previousRebirth = player.rebirths;

		this.transform.Find("player/PartnerIcon/bg").gameObject.SetActive(true);

		this.SetVisualMode(false);

		this.SetAfterTextures(player.rebirths + 1);
		this.SetBeforePentagonStats(player.parameters);
		this.SetGaugeBarNormalized(0);
		this.CheckRequiredTP();
	}
	/// <summary>
	/// 素材となるプレイヤーを設定する
	/// </summary>
	/// <param name="player">プレイヤー</param>
	public void SetRebirthPartner(Player player)
	{
		this.DespawnPartnerPlayer();

		if(player == null) return;

		GameObject prefabModel = this.transform.Find("player/PartnerIcon").gameObject;
		this.playerPartner = PlayerItemBig.Spawn(prefabModel, player, false);
		this.playerPartner.AddTapCallback(this.OnPartnerTapped);


		PlayerStats diff = new PlayerStats();
		Dictionary<ConfigPlayerPrimaryParameter, int> diffParameters = new Dictionary<ConfigPlayerPrimaryParameter, int>();
		// Each primary parameter previews as current minus rebirthEffect plus floor(base ×
		// coefficient): current 80, effect 10, base 50, coefficient 0.1 gives 80 − 10 + 5 = 75.
		foreach (var entry in RebirthProxy.instance.rebirthPlayer.parameters.parameters)
		{
			int baseParam = RebirthProxy.instance.rebirthPlayer.rebirthEffect.parameters[entry.Key];
			int rebase = RebirthProxy.instance.rebirthPlayer.baseParameters.parameters[entry.Key];
			diffParameters[entry.Key] = entry.Value - baseParam + (int)Math.Floor(rebase * RebirthProxy.instance.GetParameterCoefficient());
		}
		diff.parameters = diffParameters;

		// 後の五角形表示　パラメータのシュミレーション
		RebirthProxy.RebirthPreviewStats stats = new RebirthProxy.RebirthPreviewStats();
		stats.before = RebirthProxy.instance.rebirthPlayer.parameters;
		stats.after = diff;

		RebirthProxy.instance.PreviewStats = stats;

		//五角形表示 結果
		this.SetAfterPentagonStats(stats.before, stats.after, Rebirth.RebirthResult.Success);

		// リバース後のビジュアルの初期化も合わせて実施
		this.transform.Find ("player/PartnerIcon/bg").gameObject.SetActive(false);
		this.CheckRequiredTP();
		// Shows the after image and pentagon without touching the gauge or title, unlike
		// SetVisualMode(true).
		this.SetAfterRebirthVisible();

	}
	private void DespawnPartnerPlayer()
	{
		if(this.playerPartner != null)
		{
			((ISpawnable)this.playerPartner).Despawn();
			this.playerPartner = null;
		}
	}
	/// <summary>
	/// 選択されたアイテムのコールバック関数.
	/// </summary>
	private void OnPartnerTapped()
	{
		if (this.callback != null)
		{
			this.callback("Partner");
		}
	}
	/// <summary>
	/// ターゲットプレイヤーをタップしたとき
	/// </summary>
	private void OnTargetItemTapped()
	{
		if (this.callback != null)
		{
			this.callback("Target");
		}
	}

	private void OnExecuteBtnPressed()
	{
		if (this.executeCallback != null)
		{
			this.executeCallback();
		}
	}

	/// <summary>
	/// 必要湯力の設定.
	/// </summary>
	/// <param name="requiredTP">必要湯力.</param>
	public void SetRequiredTP(int requiredTP)
	{
		// Positive costs get a minus sign, and zero or negative values are shown as is: 300
		// becomes "-300", 0 stays "0".
		this.transform.Find("need_tp/required_tp").GetComponent<UILabel>().text = (requiredTP>0)?"-" + requiredTP.ToString():requiredTP.ToString();
	}

	/// <summary>
	/// プレイヤーが選択されたときのコールバック関数設定.
	/// </summary>
	/// <param name="callback">コールバック関数.</param>
	public void AddBigItemCallback(Action<string> callback)
	{
		this.callback = callback;
	}

	public void AddExecuteCallback(Action callback)
	{
		this.executeCallback = callback;
	}

	/// <summary>
	/// 画像変更に使う関数.
	/// </summary>
	/// <param name="afterValue">処理後の転生回数</param>
	public void SetAfterTextures(int afterValue)
	{
		PlayerItemTextureLoader.instance.GetRebirthCountTexture(this.previousRebirth, (texture) =>
		{
			this.before.mainTexture = texture;
		});
		PlayerItemTextureLoader.instance.GetRebirthCountTexture(afterValue, (texture) =>
		{
			this.after.mainTexture = texture;
		});
	}

	
	/// <summary>
	/// The cost comes from RebirthProxy, not from the cards held here.
	/// </summary>
	private void CheckRequiredTP()
	{
		this.SetRequiredTP(RebirthProxy.instance.GetRebirthTPCost());
	}

	/// <summary>
	/// ステータスを初期状態のままで設定
	/// 処理対象のステータスを五角形に設定
	/// </summary>
	/// <param name="stats">ステータス情報.</param>
	public void SetBeforePentagonStats(PlayerStats stats)
	{
		this.pentagonBefore.SetParameters(stats);
	}

	/// <summary>
	/// ステータス情報を比較で設定.
	/// </summary>
	/// <param name="beforeStats">処理前ステータス情報.</param>
	/// <param name="afterStats">処理後ステータス情報.</param>
	public void SetAfterPentagonStats(PlayerStats beforeStats, PlayerStats afterStats, Rebirth.RebirthResult result)
	{
		//ステータス表示色
		var pentagonColor = this.pentagonAfter.BonusColor;
		if (result == Rebirth.RebirthResult.FailDown)
		{
			pentagonColor = this.pentagonAfter.opponentColor;
		}
		else if (result == Rebirth.RebirthResult.FailStay)
		{
			pentagonColor = this.pentagonAfter.playerColor;
		}

		this.pentagonAfter.PentagonColor2 = pentagonColor;
		this.pentagonAfter.SetParametersCompare(beforeStats,afterStats,true, false);
	}

	/// <summary>
	/// 結果パネルを返す.
	/// </summary>
	/// <returns>The rebirth result panel.</returns>
	public GameObject GetRebirthResultPanel()
	{
		return this.rebirthResultPanel;
	}

	/// <summary>
	/// ゲージバーを設定.
	/// </summary>
	/// <param name="normalized">0.0〜1.0</param>
	public void SetGaugeBarNormalized(float normalized)
	{
		// Max 200 with 0.25 gives 50. The cast truncates toward zero, and negative results are
		// clamped to 0.
		this.gaugeBar.Current = Math.Max(0, (int)(this.gaugeBar.Max * normalized));
	}

	/// <summary>
	/// パーセント表示に使うラベルをセット.
	/// </summary>
	/// <param name="text">表示テキスト</param>
	public void SetPercentageText(string text)
	{
		this.gaugeBar.uiLabelValue.text = text;
	}

	public void SetAfterRebirthVisible()
	{
		this.after.gameObject.SetActive(true);
		this.pentagonAfter.gameObject.SetActive(true);
	}

	/// <summary>
	/// false gives the selection layout: gauge shown, and after image, title and after pentagon
	/// hidden. true gives the opposite.
	/// </summary>
	public void SetVisualMode(bool isResult)
	{
		this.after.gameObject.SetActive(isResult);
		this.panelTitle.SetActive(isResult);
		this.gaugeBar.gameObject.SetActive(!isResult);
		this.pentagonAfter.gameObject.SetActive(isResult);
	}
}
