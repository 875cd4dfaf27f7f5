/*
 * Rebirth response with the bonus points gained, the rebirth level before and after, and new stage
 * records keyed by achievement ID.
 */
using System.Collections.Generic;

namespace FOX3api
{
    public class CandyRebirthOutDto : SingleFoxUserOutDto
    {
        public int gainedBonusPoint { get; set; }
        public Dictionary<int, int> newStageRecordByAchievementId { get; set; }
        public int candyRebirthLvBefore { get; set; }
        public int candyRebirthLvAfter { get; set; }
    }
}
