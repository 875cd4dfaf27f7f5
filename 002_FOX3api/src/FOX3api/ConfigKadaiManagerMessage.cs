/*
 * Links one message string to a manager through the integer kadaiManagerId, stored as tags 1 and
 * 2.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKadaiManagerMessage : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// Nothing here makes kadaiManagerId unique, so several message records can carry the same
        /// id.
        /// </summary>
        private int _kadaiManagerId;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"kadaiManagerId", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int kadaiManagerId
        {
            get { return this._kadaiManagerId; }
            set { this._kadaiManagerId = value; }
        }
        private string _message;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"message", DataFormat=ProtoBuf.DataFormat.Default)]
        public string message
        {
            get { return this._message; }
            set { this._message = value; }
        }
    }
}
