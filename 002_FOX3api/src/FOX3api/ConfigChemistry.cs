/*
 * Groups the chemistry configuration into one serializable message. It holds a single settings
 * object, three lists of rows (team table, connection coefficients and rarity coefficients) and a
 * list of localized fields. protobuf-net writes each list as a repeated field under its tag.
 * Nothing here links the lists to each other or checks their contents.
 */
using System.Collections.Generic;

namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigChemistry : IConfigTaggedBaseLocalization
    {
        public ConfigChemistry() {}
        
        /// <summary>
        /// Stays null until it is set or field 1 is read. A message without that field leaves it
        /// null, so check for null before use.
        /// </summary>
        private ConfigChemistrySettings _configChemistrySettings = null;
        [global::ProtoBuf.ProtoMember(1)]
        public ConfigChemistrySettings configChemistrySettings
        {
            get { return _configChemistrySettings; }
            set { _configChemistrySettings = value; }
        }
        /// <summary>
        /// Lists start null, and protobuf-net writes nothing for an empty list, so a list that was
        /// empty when written can read back as null.
        /// </summary>
        private List<ConfigTeamChemistryTable> _configTeamChemistryTable;
        [global::ProtoBuf.ProtoMember(2, DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ConfigTeamChemistryTable> configTeamChemistryTable
        {
            get { return _configTeamChemistryTable; }
            set { _configTeamChemistryTable = value; }
        }
        private List<ConfigChemistryConnectionsCoeff> _configChemistryConnectionsCoeff;
        [global::ProtoBuf.ProtoMember(3, DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ConfigChemistryConnectionsCoeff> configChemistryConnectionsCoeff
        {
            get { return _configChemistryConnectionsCoeff; }
            set { _configChemistryConnectionsCoeff = value; }
        }
        private List<ConfigChemistryRarity> _configChemistryRarity;
        [global::ProtoBuf.ProtoMember(4, DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ConfigChemistryRarity> configChemistryRarity
        {
            get { return _configChemistryRarity; }
            set { _configChemistryRarity = value; }
        }
        private List<ConfigLocalizedField> _configLocalizedField;
        /// <summary>
        /// Tag 99 sits apart from the data tags 1 to 4, and ConfigPlayerBonusEffects uses the same
        /// number for its localized field list. Keep it when adding new tags.
        /// </summary>
        [global::ProtoBuf.ProtoMember(99, DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ConfigLocalizedField> configLocalizedField
        {
            get { return _configLocalizedField; }
            set { _configLocalizedField = value; }
        }
  
    }
  
}
