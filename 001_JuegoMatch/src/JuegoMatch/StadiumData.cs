/*
 * Marks a stadium object as a point, area or line, together with a type from the matching enum. On
 * Awake it raises the height of any attached box collider to at least 0.1.
 */
using UnityEngine;

namespace JuegoMatch
{
	public class StadiumData : MonoBehaviour
	{
		public enum AreaType
		{
			PenaltyArea = 0,
			GoalArea,
			InGoalArea,
			GoalMouth,

			CenteringL,
			CenteringR,
		}

		public enum DataType
		{
			Point,
			Area,
			Line,
		}

		public enum PointType
		{
			Center = 0,
			CornerR,
			CornerL,
			Goal,
			PenaltyMark,
			CornerArcR,
			CornerArcL,
			GoalKickR,
			GoalKickL,
			PkKeeper,
			KickOffR,
			KickOffL,
		}

		public DataType dataType;
		public AreaType areaType;
		public PointType pointType;

		public BoxCollider boxCollider;

		void Awake()
		{
			this.boxCollider = GetComponent<BoxCollider>();
			// Objects without a box collider keep a null boxCollider and are not changed.
			if (this.boxCollider != null) {
				Vector3 boxSize = this.boxCollider.size;

				// 地面のスレスレに置きたいブロックがあるので、y=0.1未満を全て0.1f にくりあげ
				// 0.1以上にする場合は材料と確認する事
				if (boxSize.y < 0.1f) {
					// For example, a height of 0.02 becomes 0.1, while a height of 0.3 stays as it
					// is.
					boxSize.y = 0.1f;
					this.boxCollider.size = boxSize;
				}
			}
		}
	}
}
