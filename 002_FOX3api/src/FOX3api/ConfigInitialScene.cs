/*
 * Extends ConfigBasicScene with one int, follows, written as a varint under tag 1 of this class's
 * own field set.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigInitialScene : ConfigBasicScene
    {
        private int _follows;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"follows", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int follows
        {
            get { return this._follows; }
            set { this._follows = value; }
        }
    }
}
