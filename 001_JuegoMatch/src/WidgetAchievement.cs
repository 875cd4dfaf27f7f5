/*
 * Fills one achievement row from a UserAchievement: title, stage text, reward amount and icon,
 * progress label and gauge, level label, and a collect button enabled only when the stage is
 * claimable and a callback exists. Pressing it passes the achievement back through that callback,
 * and Init can run again on the same row to refresh it.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// ユーザーアチーブメントの個別表示部を担当するWidget.
/// </summary>
public class WidgetAchievement : MonoBehaviour {

	public delegate void ButtonPressed(AchievementProxy.UserAchievement userAchievement);

	public struct Options {
		public AchievementProxy.UserAchievement userAchievement;
		public ButtonPressed onClaimPressed;
	}
	
	GameObject itemIcon;
	
	[SerializeField]
	GameObject lblName;
	
	[SerializeField]
	GameObject lblDescription;
	
	[SerializeField]
	GameObject lblAmount;
	
	[SerializeField]
	GameObject lblProgress;

	[SerializeField]
	GameObject lblLevel;
	
	[SerializeField]
	GameObject sprProgress;
	
	[SerializeField]
	GameObject goPanel;
	
	[SerializeField]
	GameObject goCollect;
	
	[SerializeField]
	GameObject goRewardIcon;

	[SerializeField]
	GameObject goMask;

	/// <summary>
	/// Static: the gauge's full width is taken from the first row initialized and shared by all
	/// rows, because each Init shrinks its sprite.
	/// </summary>
	static int gaugeWidth;

	WidgetAchievement.Options options;

	public void Init(WidgetAchievement.Options options) {
		this.options = options;

		var userAchievement = options.userAchievement;
		
		lblName.GetComponent<UILabel>().text = userAchievement.clientAchievementEvent.titleText;
		lblDescription.GetComponent<UILabel>().text = userAchievement.achievementStage.description;
		
		if (options.userAchievement.rewardItem != null) {
			lblAmount.GetComponent<UILabel>().text = "x" + options.userAchievement.rewardItem.amount;
		} else {
			DebugUtils.LogError<string>(
			    "Master data incorrectly set for userAchievement " + userAchievement.clientAchievementEvent.id + " (no reward id set)",
			    DebugUtils.Hockey.SEND_ALWAYS);
		}
		
		// Progress is capped at the requirement, e.g. count 12 of 10 shows 10/10.
		int completedCount = userAchievement.achievement.count > userAchievement.achievementStage.countNextRequirement ?
			userAchievement.achievementStage.countNextRequirement : userAchievement.achievement.count;
		
		lblProgress.GetComponent<UILabel>().text = string.Format(
			SingletonMono<LocalizationProxy>.instance.GetKey("Achievement.Progress"),
			completedCount,
			userAchievement.achievementStage.countNextRequirement);
		
		// A claimable stage fills the gauge regardless of count; otherwise e.g. 3 of 10 gives 0.3,
		// a gauge 30% of gaugeWidth.
		var completionRate = userAchievement.achievementStage.isClaimable ?
			1 : (float)completedCount / (float)userAchievement.achievementStage.countNextRequirement;
		
		var uiSprite = sprProgress.GetComponent<UISprite>();
		if (gaugeWidth == 0) {
			gaugeWidth = uiSprite.width;
		}
		uiSprite.width = (int)(gaugeWidth * completionRate);
		
		var button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(goPanel, OnClickCollect, goPanel);
		button.useDisableColor = false;
		
		var enable = userAchievement.achievementStage.isClaimable && options.onClaimPressed != null;
		
		goCollect.SetActive(enable);
		button.SetEnable(enable);
		goMask.SetActive(!enable);

		// The previous reward icon is destroyed so re-initializing does not stack icons; with no
		// rewardItem no new icon is made.
		if (itemIcon != null)
		{
			Destroy(itemIcon);
		}
		var param = new WidgetCommonItem.Options();
		if (options.userAchievement.rewardItem != null)
		{
			param.itemId = options.userAchievement.rewardItem.id;
			param.disableCollision = true;

			var widget = WidgetCommonItem.Create(goRewardIcon, param);
			itemIcon = widget.gameObject;
			widget.AddDragScrollView();
		}

		// Shows the next stage number capped at numStages, e.g. level 2 of 5 shows 3/5 and level 5
		// of 5 shows 5/5.
		lblLevel.GetComponent<UILabel>().text = string.Format(
			SingletonMono<LocalizationProxy>.instance.GetKey("Achievement.Progress"),
            Mathf.Min(userAchievement.achievementStage.level + 1, userAchievement.achievementStage.numStages),
            userAchievement.achievementStage.numStages);
	}
	
	public void OnClickCollect(object param) {
		if (options.onClaimPressed != null) {
			options.onClaimPressed(options.userAchievement);
		}
	}
}
