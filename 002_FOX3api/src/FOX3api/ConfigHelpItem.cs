/*
 * Carries three strings for one help entry, details, section and subSection, as protobuf-net
 * fields tagged 1 to 3 and written as length-prefixed UTF-8.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigHelpItem : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// A null string is left off the wire and reads back as null; no string here is checked or
        /// trimmed, and each is stored exactly as set.
        /// </summary>
        private string _details;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"details", DataFormat=ProtoBuf.DataFormat.Default)]
        public string details
        {
            get { return this._details; }
            set { this._details = value; }
        }
        private string _section;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"section", DataFormat=ProtoBuf.DataFormat.Default)]
        public string section
        {
            get { return this._section; }
            set { this._section = value; }
        }
        private string _subSection;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"subSection", DataFormat=ProtoBuf.DataFormat.Default)]
        public string subSection
        {
            get { return this._subSection; }
            set { this._subSection = value; }
        }
    }
}
