/*
 * A compact user record. It holds a captain SimplePlayer, a client id, a name, a level and a team
 * rating, separate league and division ids for the regular league and for PvP, and a ConfigTactic
 * for the team. LightFriend derives from it and adds friend fields.
 */
namespace FOX3api
{
    public class LightUser
    {
        public LightUser() {}
        
        /// <summary>
        /// Starts null, and a user with no captain set returns null here. Read the captain's fields
        /// only after a null check.
        /// </summary>
        private SimplePlayer _captain = null;
        public SimplePlayer captain
        {
            get { return _captain; }
            set { _captain = value; }
        }
        private string _clientId;
        public string clientId
        {
            get { return _clientId; }
            set { _clientId = value; }
        }
        private int _divisionId = default(int);
        public int divisionId
        {
            get { return _divisionId; }
            set { _divisionId = value; }
        }
        private int _leagueId = default(int);
        public int leagueId
        {
            get { return _leagueId; }
            set { _leagueId = value; }
        }
        private int _level = default(int);
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }
        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// The PvP league and division ids are kept apart from leagueId and divisionId, so changing
        /// one pair leaves the other untouched.
        /// </summary>
        private int _pvpDivisionId = default(int);
        public int pvpDivisionId
        {
            get { return _pvpDivisionId; }
            set { _pvpDivisionId = value; }
        }
        private int _pvpLeagueId = default(int);
        public int pvpLeagueId
        {
            get { return _pvpLeagueId; }
            set { _pvpLeagueId = value; }
        }
        private int _teamRating = default(int);
        public int teamRating
        {
            get { return _teamRating; }
            set { _teamRating = value; }
        }
        private ConfigTactic _teamTactic;
        public ConfigTactic teamTactic
        {
            get { return _teamTactic; }
            set { _teamTactic = value; }
        }

    }
}
