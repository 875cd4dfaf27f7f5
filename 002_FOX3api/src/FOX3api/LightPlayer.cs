/*
 * A compact player record. It holds id and invId, level, xp, skill level, limit break, rarity,
 * rebirths and additional ability points, plus a PlayerStats value for the limit break effect.
 * Each property just stores its field, and none is derived from another.
 */
namespace FOX3api
{
    public class LightPlayer
    {
        public LightPlayer() {}
        
        private int _additionalAbilityPoints = default(int);
        public int additionalAbilityPoints
        {
            get { return _additionalAbilityPoints; }
            set { _additionalAbilityPoints = value; }
        }
        /// <summary>
        /// id and invId are separate numbers, and this class keeps neither one unique.
        /// </summary>
        private int _id = default(int);
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        private int _invId = default(int);
        public int invId
        {
            get { return _invId; }
            set { _invId = value; }
        }
        private int _level = default(int);
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }
        private int _limitBreak = default(int);
        public int limitBreak
        {
            get { return _limitBreak; }
            set { _limitBreak = value; }
        }
        private PlayerStats _limitBreakEffect = default(PlayerStats);
        public PlayerStats limitBreakEffect
        {
            get { return _limitBreakEffect; }
            set { _limitBreakEffect = value; }
        }
        private int _rarity = default(int);
        public int rarity
        {
            get { return _rarity; }
            set { _rarity = value; }
        }
        private int _rebirths = default(int);
        public int rebirths
        {
            get { return _rebirths; }
            set { _rebirths = value; }
        }
        private int _skillLevel = default(int);
        public int skillLevel
        {
            get { return _skillLevel; }
            set { _skillLevel = value; }
        }
        /// <summary>
        /// xp and level are stored separately, so setting xp does not change level here.
        /// </summary>
        private int _xp = default(int);
        public int xp
        {
            get { return _xp; }
            set { _xp = value; }
        }

    }
}
