/*
 * Sums the hat-trick rating values in PvP point details, returning 0 when the list is null. For
 * each pair it optionally reports the index, left key and right value; for example, pairs (7,2)
 * and (9,3) give 5.
 */
namespace MatchResult
{
	namespace LeagueRankMatch
	{
		public class PvpPointDetailsUtils
		{
			/// <summary>
			/// PvpPointDetails から、HatTrick の獲得ポイントを求める
			/// </summary>
			/// <param name="progressCallback">(index, key, value)</param>
			public static int CalcHatTricsPlayerRating(FOX3api.PvpPointDetails pd, System.Action<int, int, int> progressCallback = null)
			{
				int score = 0;
				if (pd.hatTricksPlayerRating != null)
				{
					int count = pd.hatTricksPlayerRating.Count;
					for (int i = 0; i < count; i++)
					{
						FOX3api.JsonPair<int, int> pair = pd.hatTricksPlayerRating[i];
						int key = pair.left;
						int value = pair.right;
						score += value;
						if (progressCallback != null) progressCallback(i, key, value);
					}
				}
				return score;
			}
		}
	}
}
