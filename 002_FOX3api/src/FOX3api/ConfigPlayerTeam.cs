using ProtoBuf;
namespace FOX3api
{
    /// <summary>
    /// ConfigPlayerTeam
    /// </summary>
    [ProtoContract]
    public class ConfigPlayerTeam : ConfigBaseObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigPlayerTeam() { }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(1)]
        public string awayCrestTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(2)]
        public string awayJerseyNameFont { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(3)]
        public string awayJerseyNameFontCase { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(4)]
        public string awayJerseyNameFontColor { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(5)]
        public string awayJerseyNumberBackFont { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(6)]
        public string awayJerseyNumberBackFontColor { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(7)]
        public string awayJerseyNumberFrontFont { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(8)]
        public string awayJerseyNumberFrontFontColor { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(9)]
        public string awayJerseyNumberFrontPlacement { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(10)]
        public string awayJerseyTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(11)]
        public string awayShoeTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(12)]
        public string awayShortsNumberFont { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(13)]
        public string awayShortsNumberFontColor { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(14)]
        public string awayShortsNumberPlacement { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(15)]
        public string awayShortsTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(16)]
        public string goalieHomeCrestTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(17)]
        public string goalieHomeGloveTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(18)]
        public string goalieHomeJerseyTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(19)]
        public string goalieHomeShoeTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(20)]
        public string goalieHomeShortsTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(21)]
        public string goalieJerseyNameFont { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(22)]
        public string goalieJerseyNameFontCase { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(23)]
        public string goalieJerseyNameFontColor { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(24)]
        public string goalieJerseyNumberBackFont { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(25)]
        public string goalieJerseyNumberBackFontColor { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(26)]
        public string goalieJerseyNumberFrontFont { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(27)]
        public string goalieJerseyNumberFrontFontColor { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(28)]
        public string goalieJerseyNumberFrontPlacement { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(29)]
        public string goalieShortsNumberFont { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(30)]
        public string goalieShortsNumberFontColor { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(31)]
        public string goalieShortsNumberPlacement { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(32)]
        public string homeCrestTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(33)]
        public string homeJerseyNameFont { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(34)]
        public string homeJerseyNameFontCase { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(35)]
        public string homeJerseyNameFontColor { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(36)]
        public string homeJerseyNumberBackFont { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(37)]
        public string homeJerseyNumberBackFontColor { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(38)]
        public string homeJerseyNumberFrontFont { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(39)]
        public string homeJerseyNumberFrontFontColor { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(40)]
        public string homeJerseyNumberFrontPlacement { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(41)]
        public string homeJerseyTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(42)]
        public string homeShoeTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(43)]
        public string homeShortsNumberFont { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(44)]
        public string homeShortsNumberFontColor { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(45)]
        public string homeShortsNumberPlacement { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(46)]
        public string homeShortsTexture { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(47)]
        public int leagueId { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(48)]
        public string name { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(49)]
        public string teamColor1 { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(50)]
        public string teamColor2 { get; set; }
        /// <summary>プレイヤーチーム情報</summary>
        [ProtoMember(51)]
        public string teamJerseyName { get; set; }
     }
}
