/*
 * Holds two strings, a lookup key and a target name, under tags 1 and 2; nothing here checks that
 * the key is unique, and a null string is omitted and reads back as null.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigLocalizedField : FOX3api.ConfigBaseObject
    {
        private string _lookupUniqueKey;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"lookupUniqueKey", DataFormat=ProtoBuf.DataFormat.Default)]
        public string lookupUniqueKey
        {
            get { return this._lookupUniqueKey; }
            set { this._lookupUniqueKey = value; }
        }
        private string _targetName;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"targetName", DataFormat=ProtoBuf.DataFormat.Default)]
        public string targetName
        {
            get { return this._targetName; }
            set { this._targetName = value; }
        }
    }
}
