/*
 * Adds a league id and a rank string to ConfigItem; both live in the nested message under
 * ConfigItem's include tag 105, so their tags 1 and 2 do not clash with amount and description.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigLeagueEmblemItem : FOX3api.ConfigItem
    {
        private int _leagueId;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"leagueId", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int leagueId
        {
            get { return this._leagueId; }
            set { this._leagueId = value; }
        }
        private string _rank;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"rank", DataFormat=ProtoBuf.DataFormat.Default)]
        public string rank
        {
            get { return this._rank; }
            set { this._rank = value; }
        }
    }
}
