/*
 * Adds one enum to ConfigItem; because ConfigItem includes this type under tag 104, this class's
 * tag 1 sits in a nested message and cannot collide with ConfigItem's own tag 1, amount.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigIncreaseAttributeItem : FOX3api.ConfigItem
    {
        private FOX3api.ConfigIncreaseAttributeType _type;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"type", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public FOX3api.ConfigIncreaseAttributeType type
        {
            get { return this._type; }
            set { this._type = value; }
        }
    }
}
