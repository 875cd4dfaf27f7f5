/*
 * Shows a yes/no dialog for skipping a match that compares the two teams. Create adds the
 * component, and Init fills the OwnTeam and EnemyTeam panels through SetInfo and sets up the
 * giant-killing icon. SetInfo reads the player side from the current head coach, the local club
 * name and the chosen deck. It reads the opponent side from MatchProxy. For each side it shows the
 * coach face, the club name and the deck's potential rating.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// MatchSkipDialog.cs
/// 両チームの情報を表示する DialogYesNo拡張クラス
/// </summary>
//=================================================================
public class MatchSkipDialog : DialogYesNo
{
	//=======================================================
	//追加のイニシャライズパラメータ
	//=======================================================
	public class InitParam : DialogYesNo.InitParam
	{
		public int itemId = 0;
		
		/// <summary>
		/// Until the tutorial is finished, only one button is shown. The right button is the
		/// localized Yes, wired to callbackYes; the left is No, wired to callbackNo.
		/// </summary>
		static public MatchSkipDialog.InitParam Create(Vector2 size, string title, string message, SimpleButtonBase.buttonCallBack callbackYes, SimpleButtonBase.buttonCallBack callbackNo, GameObject customPrefab = null)
		{
			return new MatchSkipDialog.InitParam {
				buttonType = (SingletonMono<TutorialProxy>.instance.IsTutorialFinished ? ButtonType.Two : ButtonType.One),
				size = size,
				title = title,
				message = message,
				buttonRight = SingletonMono<LocalizationProxy>.instance.GetKey("MatchSetting.SkipMessage.Yes"),
				buttonLeft = SingletonMono<LocalizationProxy>.instance.GetKey("MatchSetting.SkipMessage.No"),
				callback = callbackYes,
				callback2 = callbackNo,
				customPrefab = customPrefab
			};
		}
	}

	//=======================================================
	//メソッド
	//=======================================================
	public static MatchSkipDialog Create(GameObject go, MatchSkipDialog.InitParam initParam)
	{
		MatchSkipDialog d = go.AddComponent<MatchSkipDialog>();
		d.Init(initParam);
		return d;
	}
	private void Init(MatchSkipDialog.InitParam initParam)
	{
		base.Init(initParam);
		IsNotUseBackKey = true;
		
		//情報の設定
		SetInfo(JuegoMatch.MatchDef.TeamSide.Player, "Dialog/OwnTeam");
		SetInfo(JuegoMatch.MatchDef.TeamSide.Opponent, "Dialog/EnemyTeam");
		Transform gkIconTrans = basePanel.transform.FindChild("Dialog/GkIcon");
		// GkIcon is shown only in PvP matches where the league proxy reports giant killing, using
		// the sprite name that proxy provides; in all other cases it is hidden.
		if(gkIconTrans != null)
		{
			if(SingletonMono<MatchProxy>.instance.matchType == MatchProxy.MatchTypes.Pvp)
			{
				//PVPなら
				if(SingletonMono<PvpLeagueProxy>.instance.IsGiantKilling())
				{
					UISprite uiSprite = gkIconTrans.GetComponent<UISprite>();
					if(uiSprite != null)
					{
						uiSprite.spriteName = SingletonMono<PvpLeagueProxy>.instance.GetGiantKillingSpriteName();
					}
					gkIconTrans.gameObject.SetActive(true);
				}
				else
				{
					gkIconTrans.gameObject.SetActive(false);
				}
			}
			else
			{
				gkIconTrans.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// baseName must name a child of basePanel that holds HeadCoachIcon, Name/Label and Rank/Label.
	/// </summary>
	private void SetInfo(JuegoMatch.MatchDef.TeamSide teamSide, string baseName)
	{
		Transform baseTrans = basePanel.transform.FindChild(baseName);
		//監督のアイコン
		Transform headCoachIcon = baseTrans.FindChild("HeadCoachIcon");
		FOX3api.ConfigKadaiManager kadaiManager = null;
		if(teamSide == JuegoMatch.MatchDef.TeamSide.Player)
		{
			kadaiManager = SingletonMono<KadaiProxy>.instance.GetConfigKadaiManagerById(SingletonMono<KadaiProxy>.instance.currentKadaiManagerId);
		}
		else
		{
			kadaiManager = SingletonMono<MatchProxy>.instance.GetOpponentConfigKadaiManager();
		}
		KadaiManagerItem.Options kadaiManagerItemOption = new KadaiManagerItem.Options();
		kadaiManagerItemOption.configKadaiManager = kadaiManager;
		kadaiManagerItemOption.faceType = KadaiManagerItem.FaceType.Normal;
		// Draws the coach face at half size inside the team panel.
		kadaiManagerItemOption.scale = new Vector2(0.5f, 0.5f);
		KadaiManagerItem kadaiManagerItem = KadaiManagerItem.Create(headCoachIcon.gameObject, kadaiManagerItemOption);
		//Depth調整
		UIWidget widget = kadaiManagerItem.gameObject.GetComponent<UIWidget>();
		// Fixed widget depth for the coach face, set regardless of the panel's depth.
		widget.depth = 19;
		//クラブ名
		GameObject goClubName = baseTrans.FindChild("Name/Label").gameObject;
		UILabel uiClubName = goClubName.GetComponent<UILabel>();
		if(teamSide == JuegoMatch.MatchDef.TeamSide.Player)
		{
			uiClubName.text = SingletonMono<UserProxy>.instance.GetLocalClubName();
		}
		else
		{
			uiClubName.text = SingletonMono<MatchProxy>.instance.GetOpponentClubName();
		}

		//ポテンシャル値
		GameObject goClubRank = baseTrans.FindChild("Rank/Label").gameObject;
		UILabel uiClubRank = goClubRank.GetComponent<UILabel>();
		FOX3api.Deck selectDeck = null;
		if(teamSide == JuegoMatch.MatchDef.TeamSide.Player)
		{
			selectDeck = SingletonMono<MatchProxy>.instance.GetChosenDeck();
		}
		else
		{
			selectDeck = SingletonMono<MatchProxy>.instance.GetOpponentDeck();
		}
		// The Rank label shows the deck's potential rating, computed by DeckProxy from the chosen
		// or opponent deck.
		int tpValue = SingletonMono<DeckProxy>.instance.GetDeckPotentialRating(selectDeck);
		uiClubRank.text = tpValue.ToString();
	}


	public override void Start()
	{
		base.Start();
	}

	//######################################################################
	// フレーム処理
	//######################################################################
	public override void Update()
	{
		base.Update();
	}
}
