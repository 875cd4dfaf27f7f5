/*
 * Bundles the bonus effect rows, the bonus effect table rows and the localized fields into one
 * protobuf-net message, as repeated fields under tags 1, 2 and 99. The two row lists are
 * independent here, and this type does no lookup from an effect's effectTableId to a table row.
 */
using System.Collections.Generic;

namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigPlayerBonusEffects : IConfigTaggedBaseLocalization
    {
        public ConfigPlayerBonusEffects() {}
        
        /// <summary>
        /// All three lists start null. An empty list is not written, so after reading, a missing
        /// list is null rather than empty.
        /// </summary>
        private List<ConfigPlayerBonusEffect> _configPlayerBonusEffect;
        [global::ProtoBuf.ProtoMember(1, DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ConfigPlayerBonusEffect> configPlayerBonusEffect
        {
            get { return _configPlayerBonusEffect; }
            set { _configPlayerBonusEffect = value; }
        }
        private List<ConfigPlayerBonusEffectTable> _configPlayerBonusEffectTable;
        [global::ProtoBuf.ProtoMember(2, DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ConfigPlayerBonusEffectTable> configPlayerBonusEffectTable
        {
            get { return _configPlayerBonusEffectTable; }
            set { _configPlayerBonusEffectTable = value; }
        }
        private List<ConfigLocalizedField> _configLocalizedField;
        [global::ProtoBuf.ProtoMember(99, DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ConfigLocalizedField> configLocalizedField
        {
            get { return _configLocalizedField; }
            set { _configLocalizedField = value; }
        }
  
    }
  
}
