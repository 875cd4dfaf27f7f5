/*
 * Extends LightUser with friend data: an Activity value and a separate friendly-match Activity, a
 * FriendStatus, and two long values for the friendly match reset and the last login.
 */
namespace FOX3api
{
    public class LightFriend : LightUser
    {
        public LightFriend() {}
        
        private Activity _activity = default(Activity);
        public Activity activity
        {
            get { return _activity; }
            set { _activity = value; }
        }
        private Activity _friendlyMatchActivity = default(Activity);
        public Activity friendlyMatchActivity
        {
            get { return _friendlyMatchActivity; }
            set { _friendlyMatchActivity = value; }
        }
        /// <summary>
        /// Both long fields start at 0. This class fixes no unit for them and stores them as
        /// written.
        /// </summary>
        private long _friendlyMatchReset = default(long);
        public long friendlyMatchReset
        {
            get { return _friendlyMatchReset; }
            set { _friendlyMatchReset = value; }
        }
        private long _lastLogin = default(long);
        public long lastLogin
        {
            get { return _lastLogin; }
            set { _lastLogin = value; }
        }
        private FriendStatus _status = default(FriendStatus);
        public FriendStatus status
        {
            get { return _status; }
            set { _status = value; }
        }

    }
}
