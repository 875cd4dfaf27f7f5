/*
 * Builds a club level-up dialog from a prefab placed under the top UI camera and fills its labels
 * with localized text for the level change and the stamina values. Create instantiates the prefab,
 * adds this component and calls Init, which caches the labels, sets their text, wires the button
 * and hides the object. Show makes it visible, and the first button press after that runs the
 * caller's callback and destroys the dialog. m_IsShowingDialog gates both steps, so presses before
 * Show and repeated presses are ignored.
 */
using UnityEngine;
using Torravan;
using FOX3api;

namespace MatchResult
{
	public class ClubLevelUpDialog : MonoBehaviour {
		
		/// <summary>
		/// True only between Show and the first handled button press; OnButtonPressed returns early
		/// whenever it is false.
		/// </summary>
		bool m_IsShowingDialog = false;

		UILabel titleLabel;
		UILabel titleLabelAdd;
		UILabel titleLabelAdd2;
		UILabel levelBeforeLabel;
		UILabel levelAfterLabel;
		UILabel messageLabel;
		GameObject buttonObject;
		SimpleButtonBase.buttonCallBack buttonCallback;

		const string TITLE_KEY = "Match.Dialog.LevelUp.Title";
		const string LEVEL_KEY = "Match.Dialog.LevelUp.Level";
		const string MESSAGE_KEY = "Match.Dialog.LevelUp";

		int level;

		public bool IsShowingDialog {
			get {
				return m_IsShowingDialog;
			}
		}
		
		#region エフェクト生成
		public static ClubLevelUpDialog Create(int level, int fromStamina, int toStamina, SimpleButtonBase.buttonCallBack cb) {
			var prefab = BundleResource.Load<GameObject>("Init/AnimationData/ResultEffect/ClubLevelUP.prefab");
			var script = NGUITools.AddChild(SingletonMono<UIManager>.instance.topCamera.gameObject, prefab)
				.AddComponent<ClubLevelUpDialog>();

			script.Init(level, fromStamina, toStamina, cb);
			
			return script;
		}
		#endregion

		void Init(int level, int fromStamina, int toStamina, SimpleButtonBase.buttonCallBack cb) {
			titleLabel = transform.gameObject.transform.FindChild("LevelUp/Label_LevelUP").GetComponent<UILabel>();
			titleLabelAdd = transform.gameObject.transform.FindChild("LevelUp/Label_LevelUPAdd").GetComponent<UILabel>();
			titleLabelAdd2 = transform.gameObject.transform.FindChild("LevelUp/Label_LevelUPAdd2").GetComponent<UILabel>();
			levelBeforeLabel = transform.gameObject.transform.FindChild("Label_Level_Before").GetComponent<UILabel>();
			levelAfterLabel = transform.gameObject.transform.FindChild("Label_Level_After").GetComponent<UILabel>();
			messageLabel = transform.gameObject.transform.FindChild("TextWindow/Label_Message").GetComponent<UILabel>();

			titleLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey(TITLE_KEY);
			titleLabelAdd.text = SingletonMono<LocalizationProxy>.instance.GetKey(TITLE_KEY);
			titleLabelAdd2.text = SingletonMono<LocalizationProxy>.instance.GetKey(TITLE_KEY);
			// The previous level is taken as level - 1, so a call with level 5 shows 4 before and
			// 5 after; a jump of more than one level is not reflected.
			levelBeforeLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey(LEVEL_KEY, (level - 1).ToString());
			levelAfterLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey(LEVEL_KEY, level.ToString());
			messageLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey(MESSAGE_KEY, fromStamina.ToString(), toStamina.ToString());

			buttonObject = transform.gameObject.transform.FindChild("Button").gameObject;
			buttonCallback = cb;
			
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonObject, OnButtonPressed, null);


			// Starts inactive so the caller chooses when to reveal it through Show.
			gameObject.SetActive(false);
		}

		void OnButtonPressed(object param) {
			if (!m_IsShowingDialog)
				return;
			// Cleared before the callback runs, so a press that arrives during or after the
			// callback is ignored.
			m_IsShowingDialog = false;

			if (buttonCallback != null) {
				buttonCallback(param);
			}
			
			// Unity's overloaded bool check skips Destroy when the object has already been
			// destroyed.
			if (gameObject) {
				Destroy(gameObject);
			}
		}

		public void Show() {
			if (!m_IsShowingDialog) {
				m_IsShowingDialog = true;
				gameObject.SetActive(true);
			}

		}
	}
}
