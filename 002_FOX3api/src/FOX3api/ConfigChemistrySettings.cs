/*
 * Global switches and fallback values for chemistry: an active flag and five float coefficients or
 * bonuses, held in protobuf-net fields tagged 1 to 6. The class only stores them, and how they
 * combine is decided by the code that reads them.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigChemistrySettings
    {
        public ConfigChemistrySettings() {}
        
        /// <summary>
        /// False by default, so an instance built without reading field 1 counts as inactive.
        /// </summary>
        private bool _active;
        [global::ProtoBuf.ProtoMember(1)]
        public bool active
        {
            get { return _active; }
            set { _active = value; }
        }
        /// <summary>
        /// Every float field here starts at 0.0f. A field missing on the wire keeps that 0.0f, not
        /// any other fallback value.
        /// </summary>
        private float _defaultCoeff;
        [global::ProtoBuf.ProtoMember(2)]
        public float defaultCoeff
        {
            get { return _defaultCoeff; }
            set { _defaultCoeff = value; }
        }
        private float _defaultRarityCoeff;
        [global::ProtoBuf.ProtoMember(3)]
        public float defaultRarityCoeff
        {
            get { return _defaultRarityCoeff; }
            set { _defaultRarityCoeff = value; }
        }
        private float _potentialRatingCoeff;
        [global::ProtoBuf.ProtoMember(4)]
        public float potentialRatingCoeff
        {
            get { return _potentialRatingCoeff; }
            set { _potentialRatingCoeff = value; }
        }
        private float _defaultConnectionsCoeff;
        [global::ProtoBuf.ProtoMember(5)]
        public float defaultConnectionsCoeff
        {
            get { return _defaultConnectionsCoeff; }
            set { _defaultConnectionsCoeff = value; }
        }
        private float _doubleLimitedBonus;
        [global::ProtoBuf.ProtoMember(6)]
        public float doubleLimitedBonus
        {
            get { return _doubleLimitedBonus; }
            set { _doubleLimitedBonus = value; }
        }
  
    }
  
}
