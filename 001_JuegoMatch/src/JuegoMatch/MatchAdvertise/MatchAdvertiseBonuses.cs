/*
 * Collects advertise bonuses for one team side and shows them one at a time as widgets. Init
 * clears the side's state. The Add* methods then queue each bonus both in a per-type list and in
 * one list that keeps the order they were added. NextBonus takes the next bonus of the requested
 * type, plays the appearance effect, creates its widget under the first slot and steps every
 * active widget. SkipAnimations rebuilds the slots straight from the full list, so the widgets end
 * in the same state as if every bonus had been shown.
 */
using System.Collections.Generic;
using UnityEngine;
using FOX3api;
using Torravan;

namespace JuegoMatch.MatchAdvertise
{
	/// <summary>
	/// 広告ボーナスです。
	/// </summary>
	public class MatchAdvertiseBonuses : MonoBehaviour
	{
		[SerializeField]
		private MatchAdvertiseAppearanceEffects m_AppearanceEffects = null;
		[SerializeField]
		private GameObject m_BonusPrefab = null;
		[SerializeField]
		private Transform[] m_BonuseTransforms = null;

		private MatchDef.TeamSide m_Side;

		/// <summary>
		/// Per-type lists that NextBonus reads from; a type's list exists only once a bonus of that
		/// type has been added.
		/// </summary>
		private Dictionary<MatchAdvertiseBonusTypes, List<MatchAdvertiseBonus>> m_Bonuses = new Dictionary<MatchAdvertiseBonusTypes, List<MatchAdvertiseBonus>> ();
		/// <summary>
		/// Every bonus in the order it was added; the source for IsFinished and SkipAnimations.
		/// </summary>
		private List<MatchAdvertiseBonus> m_AllBonuses = new List<MatchAdvertiseBonus>();
		/// <summary>
		/// All bonuses.
		/// </summary>
		public List<MatchAdvertiseBonus> AllBonuses
		{
			get
			{
				return m_AllBonuses;
			}
		}
		/// <summary>
		/// Count of bonuses already shown through NextBonus, across all types.
		/// </summary>
		private int m_AllIndex = 0;
		/// <summary>
		/// Position inside the current type's list; restarted whenever NextBonus is called with a
		/// different type.
		/// </summary>
		private int m_IndexOfType = 0;
		private MatchAdvertiseBonusTypes m_PreviousBonusType;
		private List<WidgetMatchAdvertiseBonus> m_BonusWidgets = new List<WidgetMatchAdvertiseBonus>();

		/// <summary>
		/// Gets a value indicating whether this instance is finished.
		/// </summary>
		/// <value><c>true</c> if this instance is finished; otherwise, <c>false</c>.</value>
		public bool IsFinished
		{
			get
			{
				// Also true right after Init, because 0 <= 0 when no bonus has been added.
				return (m_AllBonuses.Count <= m_AllIndex);
			}
		}

		/// <summary>
		/// 初期化します。
		/// </summary>
		/// <param name="side">来援方。</param>
		public void Init( MatchDef.TeamSide side )
		{
			m_Side = side;

			m_AllIndex = 0;
			m_IndexOfType = 0;
			m_Bonuses.Clear();
			m_AllBonuses.Clear();

			m_BonusWidgets.Clear();

			// Removes the widgets left from an earlier run from every slot, not only the first one
			// that NextBonus fills.
			for (int i = 0, iMax = m_BonuseTransforms.Length; i < iMax; i++) {
				m_BonuseTransforms[i].DestroyAllChildren ();
			}
		}

		/// <summary>
		/// ボーナスを追加します。
		/// </summary>
		/// <param name="bonus">ボーナスです</param>
		private void AddBonus(MatchAdvertiseBonus bonus)
		{
			var bonusType = bonus.BonusType;
			if (!m_Bonuses.ContainsKey(bonusType)) {
				m_Bonuses[bonusType] = new List<MatchAdvertiseBonus> ();
			}
			m_Bonuses [bonusType].Add (bonus);
			m_AllBonuses.Add (bonus);
		}

		/// <summary>
		/// 戦術ボーナスを追加します。
		/// </summary>
		/// <param name="playerPrimaryParameter">参照する能力値です。</param>
		/// <param name="bonusValue">ボーナス値です。</param>
		/// <param name="textValue">Text表示用のボーナス値です。</param>
		/// <param name="tactic">Tacticです。</param>
		public void AddTacticBonus(ConfigPlayerPrimaryParameter playerPrimaryParameter, int bonusValue, int textValue, ConfigTactic tactic)
		{
			// Tactic bonuses always use the corrected parameter value type; the shown value can
			// differ from the applied value.
			var bonus = new MatchAdvertiseTacticBonus {
				BonusType = MatchAdvertiseBonusTypes.Tactic,
				PlayerPrimaryParameter = playerPrimaryParameter,
				PlayerParameterValueType = ConfigPlayerParameterValueType.ConfigPlayerParameterValueTypeCorrected,
				BonusValue = bonusValue,
				BonusTextValue = textValue,
				Tactic = tactic,
			};
			AddBonus (bonus);
		}

		/// <summary>
		/// 所属広告ボーナスを追加します。
		/// </summary>
		/// <param name="clubId">Club ID。</param>
		/// <param name="playersCount">Club所属人数です。</param>
		public void AddClubBonus(int clubId, int playersCount)
		{
			// Club bonuses carry no value, and PlayerPrimaryParameter keeps its default; only the
			// club id and player count matter.
			var bonus = new MatchAdvertiseClubBonus ();
			bonus.BonusType = MatchAdvertiseBonusTypes.Club;
			bonus.PlayerParameterValueType = ConfigPlayerParameterValueType.ConfigPlayerParameterValueTypeCorrected;
			bonus.BonusValue = 0;
			bonus.BonusTextValue = 0;
			bonus.ClubId = clubId;
			bonus.PlayersCount = playersCount;
			AddBonus (bonus);
		}

		/// <summary>
		/// グループ課題ボーナスを追加します。
		/// </summary>
		/// <param name="primaryParameter">参照する能力値です。</param>
		/// <param name="valueType">参照する能力値の種類です。</param>
		/// <param name="bonusValue">ボーナス値です。</param>
		/// <param name="kadaiItem">課題アイテムです。</param>
		public void AddGroupKadaiBonus(ConfigPlayerPrimaryParameter primaryParameter, ConfigPlayerParameterValueType valueType, int bonusValue, ConfigKadaiItem kadaiItem)
		{
			// The displayed value is the same as the bonus value.
			var bonus = new MatchAdvertiseGroupKadaiBonus {
				BonusType = MatchAdvertiseBonusTypes.GroupKadai,
				PlayerPrimaryParameter = primaryParameter,
				PlayerParameterValueType = valueType,
				BonusValue = bonusValue,
				BonusTextValue = bonusValue,
				KadaiItem = kadaiItem,
			};
			AddBonus (bonus);
		}

		/// <summary>
		/// ボーナスWidgetを生成します。
		/// </summary>
		/// <returns>The bonus widget.</returns>
		/// <param name="parent">UIの親です。</param>
		/// <param name="bonus">ボーナス情報です。</param>
		private WidgetMatchAdvertiseBonus CreateBonusWidget(Transform parent, MatchAdvertiseBonus bonus)
		{
			// m_AllIndex is read at call time, so in NextBonus the widget gets the count of
			// bonuses shown before it, starting at 0.
			return WidgetMatchAdvertiseBonus.Create (parent.gameObject, m_BonusPrefab, m_Side, bonus, m_AllIndex);
		}

		/// <summary>
		/// 広告ボーナスの数を取得します。
	/// </summary>
	/// <returns>広告ボーナスの数</returns>
	/// <param name="bonusType">Bonus type.</param>
		public int GetBonusCount(MatchAdvertiseBonusTypes bonusType)
		{
			// A type that was never added gives 0 instead of throwing.
			return (m_Bonuses.ContainsKey (bonusType) && null != m_Bonuses [bonusType]) ? m_Bonuses [bonusType].Count : 0;
		}

		/// <summary>
		/// 広告ボーナスを進めます。
		/// </summary>
		/// <returns>The bonus.</returns>
		/// <param name="bonusType">Bonus type.</param>
		public MatchAdvertiseBonus NextBonus(MatchAdvertiseBonusTypes bonusType)
		{
			// Asking for another type starts from that type's first entry. For example, the calls
			// Tactic, Tactic, Club, Tactic return tactic 0, tactic 1, club 0 and then tactic 0
			// again.
			if (bonusType != m_PreviousBonusType) {
				m_IndexOfType = 0;
				m_PreviousBonusType = bonusType;
			}

			// Returns null once all bonuses are shown or once this type's list is used up; neither
			// index moves in that case.
			if (!IsFinished) {
				if (m_Bonuses.ContainsKey (bonusType) && m_Bonuses [bonusType] != null && m_IndexOfType < m_Bonuses [bonusType].Count) {
					var bonus = m_Bonuses [bonusType] [m_IndexOfType];
					m_AppearanceEffects.Animate ();
					var widget = CreateBonusWidget (m_BonuseTransforms[0], bonus);
					m_BonusWidgets.Add (widget);
					// Runs after the new widget is added, so the new widget also gets its first
					// Next call.
					AnimateBonusWidgets ();
					m_IndexOfType++;
					m_AllIndex++;
					return bonus;
				}
			}
			return null;
		}

		/// <summary>
		/// ボーナスWidgetをアニメート更新します。
		/// </summary>
		private void AnimateBonusWidgets()
		{
			for (int i = 0, iMax = m_BonusWidgets.Count; i < iMax; i++) {
				var bw = m_BonusWidgets [i];
				// Widgets whose objects are inactive in the hierarchy are passed over and do not
				// advance.
				if (bw.gameObject.activeInHierarchy) {
					bw.Next ();
				}
			}
		}

		/// <summary>
		/// アニメーションをスキップします。
		/// </summary>
		public void SkipAnimations()
		{
			m_AppearanceEffects.gameObject.SetActive (false);

			//既に広告ボーナス表示されているボーナスは非表示
			foreach (var bonuses in m_BonuseTransforms) {
				bonuses.DestroyAllChildren ();
			}

			//全ての広告ボーナスをスキップ分を含め直す
			var listCount = m_AllBonuses.Count;
			var spaceCount = m_BonuseTransforms.Length;
			var bonusCount = Mathf.Min (listCount, spaceCount);
			var topIndex = listCount - 1;
			var loopLimit = listCount - bonusCount;
			int bonusPosition = 0;

			//You'll display the ad bonus from the latter.
			for (int i = topIndex; loopLimit <= i; i--) {
				// These widgets are not added to m_BonusWidgets, and m_AllIndex stays the same, so
				// each one gets the same index.
				CreateBonusWidget(m_BonuseTransforms[bonusPosition], m_AllBonuses[i]);
				bonusPosition++;
			}
		}
	}
}
