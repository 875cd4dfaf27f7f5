/*
 * Wraps the help entries as repeated field 1 of one protobuf-net message; a null or empty list
 * writes nothing, so after a round trip either case comes back as null rather than as an empty
 * list.
 */
using System.Collections.Generic;

namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigHelp : FOX3api.ConfigBaseLocalization
    {
        private System.Collections.Generic.List<ConfigHelpItem> _configHelpItem;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"configHelpItem", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigHelpItem> configHelpItem
        {
            get { return this._configHelpItem; }
            set { this._configHelpItem = value; }
        }
    }
}
