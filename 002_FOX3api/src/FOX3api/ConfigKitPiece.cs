/*
 * Holds one piece of a kit: a list of hotspots, a list of styles and a ConfigKitHotspotsType enum,
 * so a ConfigKit nests pieces, which in turn nest hotspots and styles.
 */
using System.Collections.Generic;

namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKitPiece
    {
        /// <summary>
        /// Either list comes back as null when it was null or empty on write.
        /// </summary>
        private System.Collections.Generic.List<ConfigKitHotspot> _configKitHotspot;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"configKitHotspot", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigKitHotspot> configKitHotspot
        {
            get { return this._configKitHotspot; }
            set { this._configKitHotspot = value; }
        }
        private System.Collections.Generic.List<ConfigKitStyle> _configKitStyle;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"configKitStyle", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigKitStyle> configKitStyle
        {
            get { return this._configKitStyle; }
            set { this._configKitStyle = value; }
        }
        /// <summary>
        /// The type here is ConfigKitHotspotsType, a different enum from the ConfigKitHotspotType
        /// held in each hotspot's name.
        /// </summary>
        private FOX3api.ConfigKitHotspotsType _type = default(FOX3api.ConfigKitHotspotsType);
        [ProtoBuf.ProtoMemberAttribute(3, IsRequired=false, Name=@"type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigKitHotspotsType type
        {
            get { return this._type; }
            set { this._type = value; }
        }
    }
}
