/*
 * Displays one ranking row. Setup colours the point frame by user type, sets the detail text,
 * fills rank, name, points and captain icon through Modify, and attaches the click callback to the
 * button. The scene calls Modify alone to refresh the user's own row without setting it up again.
 */
using UnityEngine;

public class WidgetLeagueRankMatchRanking : MonoBehaviour
{
	[SerializeField] public GameObject buttonObj;
	[SerializeField] public Transform playerIconParent;
	[SerializeField] public UILabel rankLabel;
	[SerializeField] public UILabel nameLabel;
	[SerializeField] public UISprite pointFrame;
	[SerializeField] public UILabel pointLabel;
	[SerializeField] public Color myColor;
	[SerializeField] public Color friendColor;
	[SerializeField] public Color otherColor;
	[SerializeField] public UILabel detailLabel;

	/// <summary>
	/// Fills the references by child path and sets default colours when the component is reset in
	/// the editor.
	/// </summary>
	private void Reset()
	{
		var tr = transform;
		var buttonTr = tr.FindChild("Button");
		buttonObj = buttonTr.gameObject;
		playerIconParent = buttonTr.FindChild("PlayerIcon");
		rankLabel = buttonTr.FindChild("Rank").GetComponent<UILabel>();
		nameLabel = buttonTr.FindChild("Name").GetComponent<UILabel>();
		pointFrame = buttonTr.FindChild("bar_base/PointBase").GetComponent<UISprite>();
		pointLabel = buttonTr.FindChild("PointNum").GetComponent<UILabel>();
		myColor = new Color32(0, 228, 248, 255);
		friendColor = new Color32(8, 168, 0, 255);
		otherColor = new Color32(176, 0, 0, 255);
		detailLabel = buttonTr.FindChild("bar_base/BtnText").GetComponent<UILabel>();
	}

	public void Setup(LeagueRankUserTypes userType, FOX3api.DetailedRankingData userData, System.Action onClickCallback)
	{
		// 色
		pointFrame.color = ToColor(userType);

		// 詳細
		detailLabel.text = PvpLeagueProxy.ToUserDetailText(userType);

		// 情報
		Modify(userData);

		// ボタンイベント
		Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(buttonObj, (param) => {
			if(onClickCallback != null)
			{
				onClickCallback();
			}
		});
	}

	public void Modify(FOX3api.DetailedRankingData userData)
	{
		// A null userData leaves the values already on screen.
		if(userData != null)
		{
			SetPlayerItem(userData.captain);
			rankLabel.text = PvpLeagueProxy.ToRankingString(userData.rank);
			nameLabel.text = userData.name;
			pointLabel.text = PvpLeagueProxy.ToPointString(userData.points);
		}
	}

	private void SetPlayerItem(FOX3api.SimplePlayer captain)
	{
		// Old icons are removed first so repeated calls do not stack them. A null captain or a
		// failed conversion leaves the slot empty.
		Torravan.GameObjectHelper.DestroyAllChildren(playerIconParent);
		if(captain != null)
		{
			var playerDto = PlayerAPIUtility.ConvertSimplePlayerToPlayer(captain);
			if(playerDto != null)
			{
				var playerItem = PlayerItem.Create(playerIconParent.gameObject, playerDto);
				playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
			}
		}
	}

	/// <summary>
	/// Opponent and Other share otherColor. An unknown type triggers an assert and falls back to a
	/// default Color.
	/// </summary>
	private Color ToColor(LeagueRankUserTypes userType)
	{
		switch(userType)
		{
		case LeagueRankUserTypes.User:
			return myColor;
		case LeagueRankUserTypes.Opponent:
			return otherColor;
		case LeagueRankUserTypes.Friend:
			return friendColor;
		case LeagueRankUserTypes.Other:
			return otherColor;
		default:
			Torravan.DebugUtils.Assert(false, "Unknown user type: type=" + userType, Torravan.DebugUtils.Hockey.SEND_ALWAYS);
			return new Color();
		}
	}
}
