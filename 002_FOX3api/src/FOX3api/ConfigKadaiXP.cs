/*
 * Holds five int values, three for draw, loss and win results and two for failed and successful
 * actions, as varint fields tagged 1 to 5 on a class with no base type.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKadaiXP
    {
        /// <summary>
        /// Each field is initialized to default(int), which matches protobuf-net's zero default: a
        /// zero is not written, and a missing field reads back as 0.
        /// </summary>
        private int _drawMatch = default(int);
        [ProtoBuf.ProtoMemberAttribute(1, IsRequired=false, Name=@"drawMatch", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int drawMatch
        {
            get { return this._drawMatch; }
            set { this._drawMatch = value; }
        }
        private int _failedAction = default(int);
        [ProtoBuf.ProtoMemberAttribute(2, IsRequired=false, Name=@"failedAction", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int failedAction
        {
            get { return this._failedAction; }
            set { this._failedAction = value; }
        }
        private int _lossMatch = default(int);
        [ProtoBuf.ProtoMemberAttribute(3, IsRequired=false, Name=@"lossMatch", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int lossMatch
        {
            get { return this._lossMatch; }
            set { this._lossMatch = value; }
        }
        /// <summary>
        /// The wire uses tag 4, not the property name, so renaming this property would leave stored
        /// data readable.
        /// </summary>
        private int _succesfulAction = default(int);
        [ProtoBuf.ProtoMemberAttribute(4, IsRequired=false, Name=@"succesfulAction", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int succesfulAction
        {
            get { return this._succesfulAction; }
            set { this._succesfulAction = value; }
        }
        /// <summary>
        /// A value such as 150 is above 127 and so takes two varint bytes.
        /// </summary>
        private int _winMatch = default(int);
        [ProtoBuf.ProtoMemberAttribute(5, IsRequired=false, Name=@"winMatch", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int winMatch
        {
            get { return this._winMatch; }
            set { this._winMatch = value; }
        }
    }
}
