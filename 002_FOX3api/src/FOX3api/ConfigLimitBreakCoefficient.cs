/*
 * Holds two coefficients, an int playerParamsEffect and a float superSuccessPercentage, with no
 * base class.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigLimitBreakCoefficient
    {
        private int _playerParamsEffect;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"playerParamsEffect", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int playerParamsEffect
        {
            get { return this._playerParamsEffect; }
            set { this._playerParamsEffect = value; }
        }
        /// <summary>
        /// The float is a fixed four-byte field stored exactly as set; the class applies no scale,
        /// so 12.5 and 0.125 are kept as two different values.
        /// </summary>
        private float _superSuccessPercentage;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"superSuccessPercentage", DataFormat=ProtoBuf.DataFormat.Default)]
        public float superSuccessPercentage
        {
            get { return this._superSuccessPercentage; }
            set { this._superSuccessPercentage = value; }
        }
    }
}
