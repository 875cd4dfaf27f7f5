/*
 * Holds league standing data: the current and previous division, the last SeasonResult, and the
 * number of played matches.
 */
namespace FOX3api
{
    public class LeagueInfo
    {
        public LeagueInfo() {}
        
        private int _division = default(int);
        public int division
        {
            get { return _division; }
            set { _division = value; }
        }
        private SeasonResult _lastSeasonResult = default(SeasonResult);
        public SeasonResult lastSeasonResult
        {
            get { return _lastSeasonResult; }
            set { _lastSeasonResult = value; }
        }
        /// <summary>
        /// oldDivision is not updated when division changes. Code that moves a division must set
        /// both fields itself.
        /// </summary>
        private int _oldDivision = default(int);
        public int oldDivision
        {
            get { return _oldDivision; }
            set { _oldDivision = value; }
        }
        private int _playedMatches = default(int);
        public int playedMatches
        {
            get { return _playedMatches; }
            set { _playedMatches = value; }
        }

    }
}
