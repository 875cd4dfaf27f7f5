/*
 * Fills the own-team and enemy-team panels of a pre-match screen. Setup stores the parameter and
 * calls Calc at once, and Calc reads the club name and the chosen deck's rating and formation
 * through proxy singletons, writing them into labels found by fixed child paths. Under each
 * HeadCoachIcon node, existing coach icons are destroyed before a new one is created, so repeated
 * Setup calls do not stack icons. The enemy panel is filled only when the opponent data and its
 * current deck can be found.
 */
using UnityEngine;
using System;
using System.Collections.Generic;  // using
using FOX3api;
using Torravan;

/// <summary>
/// ガジェット選択画面 ヘッドコーチ表示制御部品クラス
/// </summary>
public class ChallengeMatchHeadCoach : MonoBehaviour
{
	// 初期化パラメータ定義
	public class InitParam
	{
		/// <summary>
		/// May be null; then Calc fills only the own-team panel and leaves the enemy panel
		/// untouched.
		/// </summary>
		public PublicUser opponent;
	}

	/// <summary>
	/// 初期化パラメータ
	/// </summary>
	private InitParam initParam = null;
	
	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="_initParam">初期化パラメータ</param>
	public void Setup(InitParam _initParam)
	{
		// Calc reads initParam, so it must be assigned before the call.
		initParam = _initParam;
		Calc();
	}
	
	
	private void Calc()
	{
		// 対戦相手の情報を取る
		PublicUser opponent = initParam.opponent;
		
		// Each child is found by a path name fixed in the prefab hierarchy, relative to this
		// object.
		Transform ownRoot = transform.FindChild("OwnTeam");
		// チーム名称
		Transform tile_name = ownRoot.FindChild("Name/Label");
		UILabel label = tile_name.GetComponent<UILabel>();
		label.text = UserProxy.instance.GetLocalClubName();
		
		// デッキ情報を取得する.
		Deck localDeck = DeckProxy.instance.GetLocalDeck(MatchProxy.instance.ChosenDeckId);
		
		// チーム難度
		Transform tile_rank = ownRoot.FindChild("Rank/Label");
		label = tile_rank.GetComponent<UILabel>();
		int teamPotential = DeckProxy.instance.GetDeckPotentialRating(localDeck);
		label.text = teamPotential.ToString();
		
		ConfigFormationDefinition tile_localFormation = DeckProxy.instance.GetDeckFormationDefinition(localDeck);
		// Formation情報を取得する
		Transform tile_formation = ownRoot.FindChild("Formation/Label");
		label = tile_formation.GetComponent<UILabel>();
		label.text = tile_localFormation.name;
		
		// ヘッドコーチ削除
		Transform facePos = ownRoot.FindChild("HeadCoachIcon");
		// Old icons are removed so that re-running Setup replaces the coach rather than adding a
		// second one.
		KadaiManagerItem[] items = facePos.GetComponentsInChildren<KadaiManagerItem>();
		foreach (KadaiManagerItem item in items)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		// ヘッドコーチを表示する
		ConfigKadaiManager imgInfo = KadaiProxy.instance.GetConfigKadaiManagerById(KadaiProxy.instance.currentKadaiManagerId);
		KadaiManagerItem.Options opt_headCoach;
		opt_headCoach = new KadaiManagerItem.Options();
		opt_headCoach.configKadaiManager = imgInfo;
		opt_headCoach.faceType = KadaiManagerItem.FaceType.Normal;
		opt_headCoach.scale = new Vector2(0.43f, 0.43f);
		KadaiManagerItem obj = KadaiManagerItem.Create(facePos.gameObject, opt_headCoach);
		
		UIWidget headoach_widget = obj.gameObject.GetComponent<UIWidget>();
		// The own icon gets depth 19, above the opponent icon's 9, so it draws on top if the two
		// overlap.
		headoach_widget.depth = 19;
		
		Transform tile_oppoent = transform.FindChild("EnemyTeam");
		// 相手のチーム名表示
		Transform tile_tname = tile_oppoent.FindChild("Name/Label");
		UILabel tile_tname_label = tile_tname.GetComponent<UILabel>();
		// Without players or decks nothing can be shown, so the enemy name stays at whatever the
		// label already held.
		if (opponent != null && opponent.players != null && opponent.players.decks != null)
		{
			tile_tname_label.text = opponent.name;
			Int32 deck_index = opponent.players.currentTeamDeckId;
			Deck oppoent_deck = null;
			// A missing deck id leaves oppoent_deck null, which skips rank, formation, pentagon
			// and coach below.
			if (opponent.players.decks.ContainsKey(deck_index))
			{
				oppoent_deck = opponent.players.decks[deck_index];
			}
			if (oppoent_deck != null && localDeck != null)
			{
				// チーム難度
				Transform tile_tplevel = tile_oppoent.FindChild("Rank/Label");
				UILabel tile_tplevel_label = tile_tplevel.GetComponent<UILabel>();
				int opponentTeamPotential = DeckProxy.instance.GetDeckPotentialRating(oppoent_deck);
				tile_tplevel_label.text = opponentTeamPotential.ToString();
				
				// Formation情報を取得する
				Transform tile_tFormation = tile_oppoent.FindChild("Formation/Label");
				UILabel tile_tformation_label = tile_tFormation.GetComponent<UILabel>();
				ConfigFormationDefinition tFormation = DeckProxy.instance.GetDeckFormationDefinition(oppoent_deck);
				tile_tformation_label.text = tFormation.name;
				
				Transform tile_tpentagon = this.transform.FindChild("SkillsPentagon");
				SkillsPentagon s_pantagon = tile_tpentagon.gameObject.GetComponent<SkillsPentagon>();
				// Init runs before mode and diff mode are set, and only then are the two decks'
				// stats passed in for comparison.
				s_pantagon.Init();
				s_pantagon.mode = SkillsPentagon.PentagonMode.FOR_DECK;
				s_pantagon.diffMode = SkillsPentagon.PentagonDiffMode.NoDiff;
				s_pantagon.SetParametersCompareAnimation(localDeck.deckStats, oppoent_deck.deckStats, false);
				
				// 相手のヘッドコーチ
				facePos = tile_oppoent.FindChild("HeadCoachIcon");
				KadaiManagerItem[] items2 = facePos.GetComponentsInChildren<KadaiManagerItem>();
				foreach (KadaiManagerItem item in items2)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
				
				// The opponent's coach id is read from the opponent's player data, unlike the own
				// coach, which comes from the proxy.
				ConfigKadaiManager o_imgInfo = KadaiProxy.instance.GetConfigKadaiManagerById(opponent.players.kadaiManager.managerId);
				KadaiManagerItem.Options o_opt_headCoach;
				o_opt_headCoach = new KadaiManagerItem.Options();
				o_opt_headCoach.configKadaiManager = o_imgInfo;
				o_opt_headCoach.faceType = KadaiManagerItem.FaceType.Normal;
				o_opt_headCoach.scale = new Vector2(0.43f, 0.43f);
				
				obj = KadaiManagerItem.Create(facePos.gameObject, o_opt_headCoach);
				
				UIWidget obj_widget = obj.gameObject.GetComponent<UIWidget>();
				obj_widget.depth = 9;
			}
		}
	}
}
