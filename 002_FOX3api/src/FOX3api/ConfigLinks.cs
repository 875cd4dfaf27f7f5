/*
 * Wraps the link records as repeated field 1; a null or empty list writes nothing and reads back
 * as null rather than as an empty list.
 */
using System.Collections.Generic;

namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigLinks : FOX3api.ConfigBaseLocalization
    {
        private System.Collections.Generic.List<ConfigLink> _configLink;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"configLink", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigLink> configLink
        {
            get { return this._configLink; }
            set { this._configLink = value; }
        }
    }
}
