/*
 * Holds one hotspot: four float edge values and a ConfigKitHotspotType enum kept in the member
 * called name, under tags 1 to 5.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKitHotspot
    {
        /// <summary>
        /// Each nonzero float is a fixed four-byte field plus a one-byte key, so four nonzero edges
        /// cost 20 bytes; a zero edge is not written.
        /// </summary>
        private float _bottom;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"bottom", DataFormat=ProtoBuf.DataFormat.Default)]
        public float bottom
        {
            get { return this._bottom; }
            set { this._bottom = value; }
        }
        /// <summary>
        /// The tags follow the alphabetical order bottom, left, name, right, top rather than
        /// geometric order, and nothing here requires left to be at most right or bottom and top to
        /// be in any order.
        /// </summary>
        private float _left;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"left", DataFormat=ProtoBuf.DataFormat.Default)]
        public float left
        {
            get { return this._left; }
            set { this._left = value; }
        }
        private FOX3api.ConfigKitHotspotType _name;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"name", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigKitHotspotType name
        {
            get { return this._name; }
            set { this._name = value; }
        }
        private float _right;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"right", DataFormat=ProtoBuf.DataFormat.Default)]
        public float right
        {
            get { return this._right; }
            set { this._right = value; }
        }
        private float _top;
        [ProtoBuf.ProtoMemberAttribute(5, Name=@"top", DataFormat=ProtoBuf.DataFormat.Default)]
        public float top
        {
            get { return this._top; }
            set { this._top = value; }
        }
    }
}
