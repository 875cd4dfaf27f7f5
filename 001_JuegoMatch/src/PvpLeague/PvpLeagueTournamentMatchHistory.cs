/*
 * One tournament match record. GoalDiffPoints is GoalPoints minus LossPoints, e.g. 5 and 3 give 2;
 * it is negative when LossPoints is larger.
 */
namespace PvpLeague
{
    public struct PvpLeagueTournamentMatchHistory
    {
        public int WinCount;
        public int LoseCount;
        public int GoalPoints;
        public int LossPoints;
        public string OpponentName;

        public int GoalDiffPoints
        {
            get
            {
                return GoalPoints - LossPoints;
            }
        }
    }
}
