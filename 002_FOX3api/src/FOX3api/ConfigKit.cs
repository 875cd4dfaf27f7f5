/*
 * Describes one kit as a list of pieces and a kit type enum, with no base class.
 */
using System.Collections.Generic;

namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKit
    {
        /// <summary>
        /// A null or empty piece list writes nothing and reads back as null.
        /// </summary>
        private System.Collections.Generic.List<ConfigKitPiece> _configKitPiece;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"configKitPiece", DataFormat=ProtoBuf.DataFormat.Default)]
        public List<ConfigKitPiece> configKitPiece
        {
            get { return this._configKitPiece; }
            set { this._configKitPiece = value; }
        }
        /// <summary>
        /// The type starts at the enum's zero value; that value is not written, so a kit that never
        /// sets type reads back with the same zero.
        /// </summary>
        private FOX3api.ConfigKitType _type = default(FOX3api.ConfigKitType);
        [ProtoBuf.ProtoMemberAttribute(2, IsRequired=false, Name=@"type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigKitType type
        {
            get { return this._type; }
            set { this._type = value; }
        }
    }
}
