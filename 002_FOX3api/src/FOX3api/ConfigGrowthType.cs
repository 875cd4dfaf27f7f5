/*
 * Holds one growth-type record, a name string and two flags, as a protobuf-net message; the wire
 * identifies each field by its tag, 1 to 3, not by its property name.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigGrowthType : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// Bools travel as a varint 0 or 1, and false is the zero default, so it is not written and
        /// an absent field reads back as false.
        /// </summary>
        private bool _limitBreakable;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"limitBreakable", DataFormat=ProtoBuf.DataFormat.Default)]
        public bool limitBreakable
        {
            get { return this._limitBreakable; }
            set { this._limitBreakable = value; }
        }
        private string _name;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"name", DataFormat=ProtoBuf.DataFormat.Default)]
        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }
        private bool _rebirthable;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"rebirthable", DataFormat=ProtoBuf.DataFormat.Default)]
        public bool rebirthable
        {
            get { return this._rebirthable; }
            set { this._rebirthable = value; }
        }
    }
}
