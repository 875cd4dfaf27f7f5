/*
 * Holds one style record for a kit: five plain ints, a colour string and a ConfigKitStyleType
 * enum, tagged 1 to 7, with no base class.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigKitStyle
    {
        /// <summary>
        /// fontCase, fontType, layoutType and placement are raw ints rather than enums, so the
        /// class accepts any int value and gives none of them a name.
        /// </summary>
        private int _fontCase;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"fontCase", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int fontCase
        {
            get { return this._fontCase; }
            set { this._fontCase = value; }
        }
        /// <summary>
        /// The style carries two colour fields, fontColorRgb as a string at tag 2 and fontColorStd
        /// as an int at tag 3; the class does not choose between them or check the string's format.
        /// </summary>
        private string _fontColorRgb;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"fontColorRgb", DataFormat=ProtoBuf.DataFormat.Default)]
        public string fontColorRgb
        {
            get { return this._fontColorRgb; }
            set { this._fontColorRgb = value; }
        }
        private int _fontColorStd;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"fontColorStd", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int fontColorStd
        {
            get { return this._fontColorStd; }
            set { this._fontColorStd = value; }
        }
        private int _fontType;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"fontType", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int fontType
        {
            get { return this._fontType; }
            set { this._fontType = value; }
        }
        private int _layoutType;
        [ProtoBuf.ProtoMemberAttribute(5, Name=@"layoutType", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int layoutType
        {
            get { return this._layoutType; }
            set { this._layoutType = value; }
        }
        private int _placement;
        [ProtoBuf.ProtoMemberAttribute(6, Name=@"placement", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int placement
        {
            get { return this._placement; }
            set { this._placement = value; }
        }
        /// <summary>
        /// type is the only enum member here; zero values of it and of the ints are not written and
        /// read back as zero.
        /// </summary>
        private FOX3api.ConfigKitStyleType _type;
        [ProtoBuf.ProtoMemberAttribute(7, Name=@"type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigKitStyleType type
        {
            get { return this._type; }
            set { this._type = value; }
        }
    }
}
