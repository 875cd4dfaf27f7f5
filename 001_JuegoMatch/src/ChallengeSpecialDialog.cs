/*
 * Shows a one-button dialog with the current head coach's icon, name and remaining contract, plus
 * up to three special-effect plates read from a CSV of ids. Create fills in a default close
 * handler when none is given and runs Init. Init builds the head coach section and then the
 * plates. Update refreshes the contract label every frame, using the label reference that
 * MakeHeadCoach saved.
 */
using System.Collections.Generic;
using FOX3api;
using Torravan;

public class ChallengeSpecialDialog : DialogBase
{
	/// 監督有効期限残り時間ラベル
	private UILabel uiKadaiHeadCoachExpirationRemainLabel = null;

  /// 初期化データ
  public class InitParam : DialogBase.InitParam
  {
		/// <summary>
		/// Comma-separated special ids. A null or empty value hides every plate.
		/// </summary>
		public string specialPatternCSV;

    /// ダイアログの推奨サイズ.
    public static readonly UnityEngine.Vector2 defaultSize = new UnityEngine.Vector2(700f, 900f);

		/// ダイアログを作成
		public static InitParam Create(string title, string specialPatternCSV, SimpleButtonBase.buttonCallBack callback = null, string bodyName = "Normal")
    {
			InitParam initParam = new InitParam();
			initParam.buttonType = ButtonType.One;
			initParam.size = defaultSize;
			initParam.title = title;
			initParam.message = string.Empty;
			if(callback == null)
			{
			initParam.callback = null;
			}
			else
			{
			initParam.callback = callback;
			}
			initParam.buttonCenter = LocalizationProxy.instance.GetKey("Common.Ok");
			initParam.bodyName = bodyName;
			initParam.customPrefab = BundleResource.Load<UnityEngine.GameObject>("Init/Prefabs/Common/Dialog/ChallengeSpecialDialog.prefab");
			initParam.specialPatternCSV = specialPatternCSV;
			return initParam;
		}
  }

  /// <summary>
  /// When no callback was supplied, the button closes the dialog, and its text changes from
  /// "Common.Ok" to "Common.Close".
  /// </summary>
  public static ChallengeSpecialDialog Create(UnityEngine.GameObject go, InitParam initParam)
  {
    var component = go.AddComponent<ChallengeSpecialDialog>();
    if (initParam.callback == null)
    {
      initParam.callback = component.onClickButton;
      initParam.buttonCenter = LocalizationProxy.instance.GetKey("Common.Close");
    }
    component.Init(initParam);
    return component;
  }

  private void onClickButton(object param)
  {
  	Close();
  }

  private void Init(InitParam initParam)
  {
    base.Init(initParam);
    MakeHeadCoach();
    MakeSpecialIcon(initParam);
  }

  public override void Start()
  {
    base.Start();
  }

	/// <summary>
	/// Refreshes the remaining-contract label every frame so the countdown stays current while the
	/// dialog is open.
	/// </summary>
	public override void Update()
	{
		base.Update();
		UpdateHeadCoachExpiration();
	}

  /// <summary>
  /// Skips the whole section if the HeadCoach node or its Icon child is missing. In that case the
  /// label stays null and Update never writes to it.
  /// </summary>
  private void MakeHeadCoach()
  {
    UnityEngine.Transform specialTrans = dialog.transform.FindChild("Dialog/HeadCoach");
		if (specialTrans != null)
		{
			UnityEngine.Transform iconTrans = specialTrans.FindChild("Icon");
			if (iconTrans != null)
			{
        // The manager's id looks up its config, which supplies both the icon and the display name.
        KadaiManager kadaiManager = KadaiProxy.instance.GetCurrentKadaiManager();
        ConfigKadaiManager configKadaiManager = KadaiProxy.instance.GetConfigKadaiManagerById(kadaiManager.managerId);
        KadaiManagerItem.Options options = new KadaiManagerItem.Options();
        options.configKadaiManager = configKadaiManager;
        options.faceType = KadaiManagerItem.FaceType.Normal;
        options.scale = new UnityEngine.Vector2(1f, 1f);
        KadaiManagerItem kadaiManagerItem = KadaiManagerItem.Create(iconTrans.gameObject, options);
        UIWidget kadaiManagerItemWidget = kadaiManagerItem.gameObject.GetComponent<UIWidget>();
        kadaiManagerItemWidget.depth = (42);

				UnityEngine.Transform nameTrans = specialTrans.FindChild("LabelName");
				if (nameTrans != null)
				{
					nameTrans.GetComponent<UILabel>().text = configKadaiManager.name;
				}

        // Keeps a reference to the label for the per-frame refresh and fills it once right away.
        UnityEngine.Transform expirationRemainTrans = specialTrans.FindChild("LabelRemain");
        if (expirationRemainTrans != null)
        {
					uiKadaiHeadCoachExpirationRemainLabel = expirationRemainTrans.GetComponent<UILabel>();
					UpdateHeadCoachExpiration();
        }
			}
		}
  }

	/// <summary>
	/// Match-based contracts show the number of matches left. Every other contract type shows a
	/// time string built from the expiry. Either result is then inserted into the contract-length
	/// text.
	/// </summary>
	private void UpdateHeadCoachExpiration()
	{
		if (uiKadaiHeadCoachExpirationRemainLabel != null)
		{
			string expirationString = null;
			if (KadaiProxy.instance.GetCurrentKadaiManagerContractType() == KadaiManagerContractType.MATCH)
			{
				expirationString = LocalizationProxy.instance.GetKey("HeadCoach.ExpirationRemainMatches", KadaiProxy.instance.GetCurrentKadaiManagerRemainingMatches().ToString());
			}
			else
			{
				expirationString = KadaiProxy.instance.CalcExpirationRemainString(KadaiProxy.instance.GetCurrentKadaiManagerExpire());
			}
			uiKadaiHeadCoachExpirationRemainLabel.text = LocalizationProxy.instance.GetKey("Match.Challenge.CategorySelect.ManagerContractLength", expirationString);
		}
  }

  /// <summary>
  /// Fills the fixed plates SpPlate01 to SpPlate03 in order, one id each. Ids beyond the third are
  /// ignored, and plates without an id are hidden. For example, with "5,8" plates 01 and 02 are
  /// shown and 03 is hidden.
  /// </summary>
  private void MakeSpecialIcon(InitParam initParam)
  {
    const int ICON_VIEW_MAX = 3;
    UnityEngine.GameObject[] specialsOpts = new UnityEngine.GameObject[ICON_VIEW_MAX];
    UnityEngine.Transform specialTrans = dialog.transform.FindChild("Dialog/SpPlate");
    for (int i = 0; i < specialsOpts.Length; i++)
    {
      // The "{0:00}" format pads to two digits, so i = 0 finds "SpPlate01".
      specialsOpts[i] = specialTrans.FindChild(string.Format("SpPlate{0:00}", (i + 1))).gameObject;
    }

		if (string.IsNullOrEmpty(initParam.specialPatternCSV))
		{
			for (int i = 0; i < specialsOpts.Length; i++)
			{
				specialsOpts[i].SetActive(false);
			}
			return;
		}

		// If parsing returns null, the method returns without changing the plates, so they keep
		// their prefab visibility.
		List<int> idlist = ChallengeUtil.CsvToInt(initParam.specialPatternCSV);
		if (idlist == null)
		{
			return;
		}

    for (int i = 0; i < specialsOpts.Length; i++)
    {
			if (i < idlist.Count)
			{
				specialsOpts[i].SetActive(true);
				WidgetChallengeSpecialIcon.Options options = new WidgetChallengeSpecialIcon.Options();
				options.id = idlist[i];
				WidgetChallengeSpecialIcon.Create(specialsOpts[i].transform.FindChild("SpIcon").gameObject, options);
				ChallengeProxy.ChallengeSpecialInfo challengeSpecialInfo = ChallengeProxy.instance.GetChallengeSpecialInfo(idlist[i]);
				// When no info exists for an id, the icon is still shown but the text labels keep
				// their prefab contents.
				if (challengeSpecialInfo != null)
				{
					specialsOpts[i].transform.FindChild("SpLabel").GetComponent<UILabel>().text = challengeSpecialInfo.effect.effectTitle;
					specialsOpts[i].transform.FindChild("Sp01").GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Match.Challenge.KadaiReady.ConditionTitle") + challengeSpecialInfo.turns.description;
					specialsOpts[i].transform.FindChild("Sp02").GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Match.Challenge.KadaiReady.EffectTitle") + challengeSpecialInfo.effect.description;
				}
			}
			else
			{
				specialsOpts[i].SetActive(false);
			}
    }
  }
}
