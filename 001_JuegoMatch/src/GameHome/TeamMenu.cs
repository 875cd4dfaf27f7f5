/*
 * Runs the team tab of the home screen: a stat pentagon, the chosen deck's name and formation, the
 * head coach contract and Kadai counts, and three buttons. Awake finds the buttons under
 * MenuTeamPanel by name and wires them to OnButtonPanel, which routes to the deck, head coach or
 * Kadai screens through the current SceneHome. Setup rebuilds the deck display, then the head
 * coach status, then the lock masks. It can run repeatedly, because the previous formation
 * thumbnail is destroyed before a new one is made.
 */
using UnityEngine;
using System.Collections.Generic;
using FOX3api;
using Torravan;

namespace GameHome
{
public class TeamMenu : GameMenuBase
{
	[SerializeField] private SkillsPentagon pentagon;
	[SerializeField] private UILabel deckName;
	[SerializeField] private UILabel deckPosition;
    [SerializeField] private FormationThumbnail formationThumbnail;
	[SerializeField] private Transform positions;
	[SerializeField] private UILabel managerExpire;
	[SerializeField] private UILabel activeKadaiCount;
	[SerializeField] private UILabel finishedKadaiCount;

	[SerializeField] private Transform m_CoachManagerDisableMask; 
	[SerializeField] private UILabel   m_CoachManagerDisableLabel; 

	[SerializeField] private Transform m_AbilityManagerDisableMask; 
	[SerializeField] private UILabel   m_AbilityManagerDisableLabel; 

	/// <summary>
	/// Transforms of the three buttons in ButtonType order, used by OnEnable to reset their scale.
	/// </summary>
	private List<Transform> buttonTransTbl;
	
	private ConfigKadaiManager masterKadaiManager;		// ヘッドコーチ
	private int kadaiManagerId = 0;
	private GameObject formationObj;
	
	/// <summary>
	/// ボタンの種類のリストです.
	/// MenuTeamPanel の子のオブジェクトを列挙しています.
	/// </summary>
	private enum ButtonType
	{
		Panel01 = 0,
		Panel02,
		Panel03,
		Num
	};
	
	
	// Use this for initialization

	private void OnEnable()
	{
		if (buttonTransTbl != null)
		{
			for (int i = 0; i < buttonTransTbl.Count; i++)
			{
				// ホーム画面戻り等で、EffectManager で拡大、Layer変更したため戻す
				if (buttonTransTbl[i] != null)
				{
					buttonTransTbl[i].localScale = Vector3.one;
				}
			}
		}
	}

	void SetupHeadCoachStatus()
	{
		int finishedKadaiNum = KadaiProxy.instance.GetNumFinishedKadais();
		
		// Kadai2 takes the finished count; Kadai1 takes the remaining count and the dropped count
		// as its two arguments.
		finishedKadaiCount.text = LocalizationProxy.instance.GetKey("Home.Team.HeadCoach.Kadai2", new string[] {finishedKadaiNum.ToString()} );
		activeKadaiCount.text  = LocalizationProxy.instance.GetKey("Home.Team.HeadCoach.Kadai1", new string[] {KadaiProxy.instance.GetRemainKadaiNumFromCurrentKadaiManager().ToString(), KadaiProxy.instance.GetDroppedKadaiNumFromCurrentKadaiManager().ToString()} );
		// Match-count contracts show the remaining matches; every other contract type passes the
		// expire value to CalcExpirationRemainString.
		if( KadaiProxy.instance.GetCurrentKadaiManagerContractType() == KadaiManagerContractType.NUMBER_OF_MATCHES )
		{
			managerExpire.text = LocalizationProxy.instance.GetKey("HeadCoach.ExpirationRemainMatches", new string[] { KadaiProxy.instance.GetCurrentKadaiManagerRemainingMatches().ToString() } );
		}
		else
		{
			managerExpire.text = KadaiProxy.instance.CalcExpirationRemainString( KadaiProxy.instance.GetCurrentKadaiManagerExpire() );
		}
	}

	public override void Setup()
	{
		CreateTeamDeck();
        SetupHeadCoachStatus();
        BuildButtonLock();
	}

	private void Awake()
	{
		SetupButtons();
	}

	private void CreateTeamDeck()
	{
		pentagon.Init();
		pentagon.mode = SkillsPentagon.PentagonMode.FOR_DECK;

		// Reads the deck chosen in MatchProxy; the deck must exist, since its stats and formation
		// are read without a null check.
		Deck deck = DeckProxy.instance.GetLocalDeck(MatchProxy.instance.ChosenDeckId);
		pentagon.SetParameters(deck.deckStats);

		deckPosition.text = DeckProxy.instance.GetDeckFormationDefinition(deck).name;
		deckName.text = DeckProxy.instance.GetDeckName(deck);
       
        // The previous thumbnail is destroyed first, so repeated Setup calls do not stack
        // formations.
        if(formationObj != null)
        {
            GameObject.Destroy(formationObj);
        }
        {
            formationObj = formationThumbnail.SetFormation(deck);
        }
	}

	public void SetupButtons()
	{
		buttonTransTbl = new List<Transform>();
		string btnName;
		Transform tmpTrans;
		// The panel and all three buttons must exist, because a missing child makes the accesses
		// below throw.
		Transform panelTrans = gameObject.transform.FindChild("MenuTeamPanel");		// 生成パネルの子から探す

		int max, num;
		max = (int)ButtonType.Num;
		num = 0;
		while (num < max)
		{
			ButtonType buttonName = (ButtonType)num;
			// Enum names form the child names, e.g. Panel02 gives "ButtonPanel02"; Num is excluded
			// by the loop bound.
			btnName = "Button" + buttonName.ToString();

			// Panel.Home.Button の下から取得
			// UIButtonTween の名前から取得
			tmpTrans = panelTrans.FindChild(btnName);
			buttonTransTbl.Add(tmpTrans);
			
			// The ButtonType is passed back to OnButtonPanel as its param.
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
				tmpTrans.gameObject,
				OnButtonPanel,
				(ButtonType)num
            );
			
			num++;
		}
	}
	

	private void OnButtonPanel( object param )
	{
		DebugUtils.Log("MatchMenu:"+DebugUtils.GetMethod() + " " + param, DebugUtils.Hockey.SEND_NEVER );
		
		ButtonType type = (ButtonType)((int)( param ));
		GameObject sceneObj;
		sceneObj = SceneManager.instance.GetNowSceneGameObject();
		SceneHome sceneHome = sceneObj.GetComponent<SceneHome>();
		
		switch( type )
		{
		case ButtonType.Panel01:		// デッキ編成
			sceneHome.GotoTeamDeckScreen();		// デッキ選択画面経由してから、編成画面へ行く
			break;
		case ButtonType.Panel02:		// ヘッドコーチ選択
			sceneHome.GotoKadaiHeadCoachScreen();
			break;
		case ButtonType.Panel03:		// 課題
			sceneHome.GotoKadaiPlayerScreen();
			break;
		}
	}

	private void BuildButtonLock()
	{
		// Each mask is shown with the shared unlock message while its feature is locked, and
		// hidden otherwise.
		if( TutorialProxy.IsManagerLocked() == true )
		{
			m_CoachManagerDisableMask.gameObject.SetActive( true );
			m_CoachManagerDisableLabel.text = UserProxy.GetChallengeUnlockMessage();
		}
		else
		{
			m_CoachManagerDisableMask.gameObject.SetActive( false );
		}

		if( TutorialProxy.IsAbilityLocked() == true )
		{
			m_AbilityManagerDisableMask.gameObject.SetActive( true );
			m_AbilityManagerDisableLabel.text = UserProxy.GetChallengeUnlockMessage();
		}
		else
		{
			m_AbilityManagerDisableMask.gameObject.SetActive( false );
		}
	}

}
}
