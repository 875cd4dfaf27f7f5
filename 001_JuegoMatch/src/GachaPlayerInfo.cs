/*
 * Builds and fills one gacha player card from a prefab. Create instantiates the prefab under a
 * parent and runs Init on it. Init takes the reward at gachaInfo.playerDispIndex and turns it into
 * a Player. It then looks up that player's config entry and fills the skills pentagon, the kadai
 * slots, the name, team emblem, rarity stars and position sprites. The caller must set
 * playerDispIndex before calling Create, because Init reads it at once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Torravan;
using FOX3api;


public class GachaPlayerInfo : MonoBehaviour
{
	/// <summary>
	/// Number of kadai slots on the card. Init asserts that m_kadaiItemGroupList holds exactly this
	/// many entries and fills slot indexes 0 through 2.
	/// </summary>
	private const int KADAI_DISP_NUM = 3;

	/// <summary>
	/// プレイヤー情報生成時の基本情報
	/// </summary>
	public class Options
	{
		public SceneShopGacha.GachaInfo gachaInfo;
	}
	public Options options;

    [SerializeField]
    private SkillsPentagon m_skillsPentagon = null;

	[SerializeField]
	private List<KadaiItemGroup> m_kadaiItemGroupList = null;

    [SerializeField]
    private UILabel m_titleLabel = null;

    [SerializeField]
    private Transform m_teamEmblemTransform = null;

    [SerializeField]
    private Transform m_rarityStarTransform = null;

    [SerializeField]
    private Transform m_secondSlashTransform = null;

    [SerializeField]
    private UISprite m_mainPosSprite = null;

    [SerializeField]
    private UISprite m_secPosSprite = null;

	Player player;
	ConfigPlayer configPlayer;


	/// <summary>
	/// NGUITools.AddChild instantiates the loaded prefab under parent. The returned value is the
	/// GachaPlayerInfo component on that new object, already filled by Init.
	/// </summary>
	public static GachaPlayerInfo Create(GameObject parent, GachaPlayerInfo.Options options)
	{
		ProfilerUtility.BeginSample("GachaPlayerInfo::Create()");

		GameObject poolObj = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneShopGacha/GachaPlayerInfo.prefab");

		GameObject obj = NGUITools.AddChild(parent, poolObj);

		GachaPlayerInfo ui = obj.GetComponent<GachaPlayerInfo>();

		ui.Init(options);

		ProfilerUtility.EndSample();

		return ui;
	}


	public void Init(GachaPlayerInfo.Options _options)
	{
		options = _options;

		int playerIndex = options.gachaInfo.playerDispIndex;
		// playerDispIndex must already be a valid index into playerRewardList. GachaPlayerInfoCtrl
		// wraps it into range before each Create.
		SceneShopGacha.GachaPlayerReward reward = options.gachaInfo.playerRewardList[playerIndex];
		player = GachaProxy.MakePlayer(reward);

		// The name, team, positions and kadai skill ids shown on the card come from the config
		// entry matched by player.id, not from the reward itself.
		configPlayer =  PlayerProxy.instance.GetPlayerByConfigId(player.id);

		m_skillsPentagon.Init();
		m_skillsPentagon.SetParameters(player.parameters);

		DebugUtils.Assert(KADAI_DISP_NUM == m_kadaiItemGroupList.Count, "");
		for (int kadaiIndex = 0; kadaiIndex < KADAI_DISP_NUM; kadaiIndex++)
		{
			KadaiItemGroup kadaiItemGroup = m_kadaiItemGroupList[kadaiIndex];
			int kadaiSkillId = -1;
			switch(kadaiIndex)
			{
				case 0:		kadaiSkillId = configPlayer.kadaiSkillId1; break;
				case 1:		kadaiSkillId = configPlayer.kadaiSkillId2; break;
				case 2:		kadaiSkillId = configPlayer.kadaiSkillId3; break;
				case 3:		kadaiSkillId = configPlayer.kadaiSkillId4; break;
			}
			// An id of 0 or less marks an empty slot, so only the group's "none" object is shown.
			// A positive id whose config lookup returns null still activates the group, but its
			// name label keeps its prefab text.
			if(0 < kadaiSkillId)
			{
				ConfigKadaiItem config = KadaiProxy.instance.GetConfigKadaiItemById(kadaiSkillId);
				kadaiItemGroup.gameObject.SetActive(true);
				kadaiItemGroup.InitKadaiItem(config, player);
				if(null != config)
				{
					kadaiItemGroup.GetNameLabel().text = config.name;
				}
				kadaiItemGroup.GetNone().gameObject.SetActive(false);
			}
			else
			{
				kadaiItemGroup.GetNone().gameObject.SetActive(true);
			}
		}

		if (null != player)
		{
			// いろんな情報を表示する
			m_titleLabel.text = configPlayer.nameShort;

			var teamOption = new WidgetCommonLeagueClubIcon.Options(-1, configPlayer.teamId);
			var widgetCommonLeagueClubIcon = WidgetCommonLeagueClubIcon.Create(m_teamEmblemTransform.gameObject, teamOption);
			var widgetTeamUiWidget = widgetCommonLeagueClubIcon.gameObject.transform.FindChild("Image").GetComponent<UIWidget>();
			// This depth of 36 and the rarity depth of 35 below set the draw order of the emblem
			// image and the stars relative to each other.
			widgetTeamUiWidget.depth = 36;

			// レアリティ
			var rarityOption = new WidgetCommonRarityIcon.Options();
			rarityOption.rarityId = player.rarity;
			rarityOption.depth = 35;
			var rarityStarWidget = WidgetCommonRarityIcon.Create(m_rarityStarTransform.gameObject, rarityOption);



			// ポジション

			string mainPos = PlayerProxy.instance.GetPositionShortName(configPlayer.position1);
			string secPos  = String.Empty;
			// A negative position2 means the player has no second position, so secPos stays empty.
			if (0 <= configPlayer.position2)
			{
				secPos = PlayerProxy.instance.GetPositionShortName(configPlayer.position2);
			}

			m_mainPosSprite.spriteName = "PlayerPosition_" + mainPos;
			// With only one position, the slash and the second sprite are hidden. The main sprite
			// moves to the slash's x so it fills the gap, keeping its own y and z.
			if (String.IsNullOrEmpty(secPos))
			{
				m_secondSlashTransform.gameObject.SetActive(false);
				m_secPosSprite.gameObject.SetActive(false);

				Transform t = m_mainPosSprite.cachedTransform;
				t.localPosition = new Vector3(m_secondSlashTransform.localPosition.x, t.localPosition.y, t.localPosition.z);
			}
			else
			{
				m_secPosSprite.spriteName = "PlayerPosition_" + secPos;
			}
		}
	}

}
