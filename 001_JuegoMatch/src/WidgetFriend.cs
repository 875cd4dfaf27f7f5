/*
 * Fills one pooled friend row from an Options value: its labels, the request icon, the login time,
 * the match history and the enabled state of its button, with a gray mask shown while it is
 * disabled. Setup can run again on a reused row, so it resets every part it touches. It also
 * deletes any old captain icon and leaves loading a new one to LoadIcon when isSkipLoadIcon is
 * set. While matchResetTime is non-zero, Update polls the current time and enables the row again
 * once that time has passed.
 */
using Menu;
using Torravan;
using UnityEngine;

public class WidgetFriend : MonoBehaviour {
	public struct Options
	{
		public bool isRequest;
		public string name;
		public int level;
		public string lastLoginDate;
		public UIPanel panel;
		public Vector3 size;
		public SimpleButtonBase.buttonCallBack clickCallbackFunc;
		public object clickCallbackParam;
		public FOX3api.Players players;
		public FOX3api.SimplePlayer captain;
		public int divisionId;
		public bool enabled;
		public string matchHistory;
		public long matchResetTime;
		public bool isSkipLoadIcon;
	}

	private int lastDisplayTime = 0;
	private Torravan.SimpleSpriteButton btn;
	private GameObject goMask;

	public UIWidget sizeWidget;
	public Options options;
	
	public void Setup(Options _options)	{
		this.options = _options;

		Transform panelTramsform = this.gameObject.transform.FindChild ("Panel");
		GameObject panelObj = panelTramsform.gameObject;
		
		// The button is created on the first Setup of a pooled object and reused after that; each
		// Setup rebinds it to the callback of the current options (Init resets useDisableColor).
		this.btn = SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(panelObj, this.options.clickCallbackFunc, this.options.clickCallbackParam);
		this.btn.useDisableColor = false;

		this.btn.SetEnable(this.options.enabled, false, false);

		this.goMask = this.gameObject.transform.FindChild ("GrayMask").gameObject;			
		// The mask is shown exactly when the button is disabled, and SetMatchResetTime hides it
		// again when it enables the button.
		this.goMask.SetActive(!options.enabled);
		
		NGUIOutOfScrollArea.Create (this.gameObject, options.size, options.panel, OutOfButtonFunc, null);

		Transform tRequest = panelTramsform.FindChild ("RequestIcon");
		if (tRequest != null) {
			if (this.options.isRequest) {
				tRequest.gameObject.SetActive (true);
			} else {
				tRequest.gameObject.SetActive (false);
			}
		}
		Transform lastLoginTime = panelTramsform.FindChild ("LoginTime");
		if (lastLoginTime != null) {
			UILabel timeLabel = lastLoginTime.gameObject.GetComponent<UILabel> ();
			if (timeLabel != null) {
				timeLabel.text = LocalizationProxy.instance.GetKey ("Friend.LastLoginValue",
					new string[1]{ options.lastLoginDate });
			}
			if (this.options.isRequest) {
				lastLoginTime.gameObject.SetActive (false);
			} else {
				lastLoginTime.gameObject.SetActive (true);
			}
		}
		Transform tName = panelTramsform.FindChild ("Name");
		if (tName != null) {
			UILabel nameLabel = tName.gameObject.GetComponent<UILabel> ();
			if (nameLabel != null) {
				nameLabel.text = LocalizationProxy.instance.GetKey ("Friend.UserNameValue",
					new string[1]{ options.name });
			}
		}
		Transform tLv = panelTramsform.FindChild ("Level");
		if (tLv != null) {
			UILabel lvLabel = tLv.gameObject.GetComponent<UILabel> ();
			if (lvLabel != null) {
				lvLabel.text = options.level.ToString ();
				lvLabel.text = LocalizationProxy.instance.GetKey ("Friend.UserLevelValue",
					new string[1]{ options.level.ToString () });
			}
		}

		Transform iconLayout = panelTramsform.FindChild ("Icon");
		if (iconLayout != null) {
			// Pooled rows still hold the captain icon of their last use; Unity destroys these
			// objects at the end of the frame.
			PlayerItem[] items = iconLayout.gameObject.GetComponentsInChildren<PlayerItem>();
			foreach(PlayerItem item in items) {
				GameObject.Destroy(item.gameObject);
			}
			if(!options.isSkipLoadIcon) {
				LoadIcon();
			}
		}

		Transform hisoryLabelTrans = panelTramsform.FindChild ("MatchHistory");
		if(hisoryLabelTrans != null) {
			GameObject hisoryLabelObj = hisoryLabelTrans.gameObject;
			if(string.IsNullOrEmpty(options.matchHistory)) {
				hisoryLabelObj.SetActive(false);
			} else {
				hisoryLabelObj.GetComponent<UILabel>().text = options.matchHistory;
				hisoryLabelObj.SetActive(true);
			}
		}

		if(options.matchResetTime != 0) {
			SetMatchResetTime();
		}
	}

	private void OutOfButtonFunc(NGUIOutOfScrollArea.Stat stat, GameObject go, object param)
	{
		go.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Prefers options.captain. Otherwise it takes the captain of the current team deck from
	/// options.players, and only when the deck and the inventory map are both present. When neither
	/// source is there, no icon is created.
	/// </summary>
	public void LoadIcon() {
		Transform iconLayout = this.transform.FindChild ("Panel/Icon");
		if (this.options.captain != null
			|| (this.options.players != null && this.options.players.decks != null
				&& this.options.players.decks [this.options.players.currentTeamDeckId] != null
				&& this.options.players.playersByInventoryId != null)) {
			FOX3api.Player captainPlayer;
			// Keeps the name it has, but holds the captain's inventory id in the deck branch and
			// stays 0 when the captain option is used.
			int durability = 0;
			if (this.options.captain != null) {
				captainPlayer = PlayerAPIUtility.ConvertSimplePlayerToPlayer (this.options.captain);
			} else {
				durability = this.options.players.decks [this.options.players.currentTeamDeckId].captainInvId;
				captainPlayer = this.options.players.playersByInventoryId [durability];
			}
			var playerItem = PlayerItem.Create (iconLayout.gameObject, captainPlayer, null);
			playerItem.transform.localPosition = new Vector3 (0, 0, 0);
			
			playerItem.SetTapMode (PlayerListWindow.TapMode.NONE);
			playerItem.Position = 0;
			playerItem.InventoryId = durability;
		}
	}
	
	/// <summary>
	/// Checks at most once per whole second of the current time. When the reset time is reached, it
	/// enables the button, hides the mask and sets matchResetTime to 0, which ends the polling in
	/// Update.
	/// </summary>
	private void SetMatchResetTime()
	{
		int nowTime = (int)(HttpSendRequest.GetCurrentTime () / 1000);
		if (lastDisplayTime != nowTime) {
			this.lastDisplayTime = nowTime;
			if (HttpSendRequest.GetCurrentTime () >= this.options.matchResetTime) {
				goMask.SetActive(false);
				btn.SetEnable(true, false, false);
				options.matchResetTime = 0;
			}
		}
	}
	
	/// <summary>
	/// Runs every frame, but only does work while a reset time is pending.
	/// </summary>
	private void Update() {
		if (options.matchResetTime != 0) {
			SetMatchResetTime();
		}
	}
}
