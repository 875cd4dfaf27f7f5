using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPlayer
    /// </summary>
    [ProtoContract]
    public class ConfigPlayer : ConfigBaseObject
    {        [ProtoMember(79)]
        public int selectionId { get; set; }

        public string GetImageNameForPlayer()
        {
        	return id.ToString();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPlayer() { }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(1)]
        public int autogenerateGroup { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(2)]
        public string bgPhotoVersion { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(3)]
        public string birthday { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(4)]
        public string bodyTexture { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(5)]
        public string captainSkillId { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(6)]
        public string description { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(7)]
        public int fifaId { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(8)]
        public int growthType { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(9)]
        public string hairColor { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(10)]
        public string hairModel { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(11)]
        public string hairTexture { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(12)]
        public bool hasPicture { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(13)]
        public string headModel { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(14)]
        public string headTexture { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(15)]
        public int height { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(16)]
        public int initialRating { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(17)]
        public bool isRateUp { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(18)]
        public bool isUnique { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(19)]
        public int kadaiSkillId1 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(20)]
        public int kadaiSkillId2 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(21)]
        public int kadaiSkillId3 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(22)]
        public int kadaiSkillId4 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(23)]
        public int lastYearGameCount { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(24)]
        public int lastYearGoalCount { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(25)]
        public int leagueId { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(26)]
        public bool limited { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(27)]
        public string limitedText { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(28)]
        public string name { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(29)]
        public string nameShort { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(30)]
        public bool nationalTeam { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(31)]
        public int nationalityId { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(32)]
        public ConfigPlayerPrimaryParameter param1 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(33)]
        public int param1Init { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(34)]
        public int param1Max { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(35)]
        public ConfigPlayerPrimaryParameter param2 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(36)]
        public int param2Init { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(37)]
        public int param2Max { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(38)]
        public ConfigPlayerPrimaryParameter param3 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(39)]
        public int param3Init { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(40)]
        public int param3Max { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(41)]
        public ConfigPlayerPrimaryParameter param4 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(42)]
        public int param4Init { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(43)]
        public int param4Max { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(44)]
        public ConfigPlayerPrimaryParameter param5 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(45)]
        public int param5Init { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(46)]
        public int param5Max { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(47)]
        public ConfigPerformanceFoot performanceFoot { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(48)]
        public int photoType { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(49)]
        public string photoVersion { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(50)]
        public ConfigPlayerItemType playerItemType { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(51)]
        public string playerJerseyName { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(52)]
        public int position1 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(53)]
        public int position2 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(54)]
        public int position3 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(55)]
        public int position4 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(56)]
        public int position5 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(57)]
        public string releaseDate { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(58)]
        public int releaseVersionId { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(59)]
        public string shortsStyle { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(60)]
        public string skillId { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(61)]
        public ConfigPlayerSubParameter subparam1 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(62)]
        public int subparam1Init { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(63)]
        public int subparam1Max { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(64)]
        public ConfigPlayerSubParameter subparam2 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(65)]
        public int subparam2Init { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(66)]
        public int subparam2Max { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(67)]
        public ConfigPlayerSubParameter subparam3 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(68)]
        public int subparam3Init { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(69)]
        public int subparam3Max { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(70)]
        public ConfigPlayerSubParameter subparam4 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(71)]
        public int subparam4Init { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(72)]
        public int subparam4Max { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(73)]
        public ConfigPlayerSubParameter subparam5 { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(74)]
        public int subparam5Init { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(75)]
        public int subparam5Max { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(76)]
        public int teamId { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(77)]
        public int teamJerseyNumber { get; set; }
        /// <summary>プレイヤー情報</summary>
        [ProtoMember(78)]
        public int weight { get; set; }
     }
}
