/*
 * Serializable PlayerAction extended with offense and defense kadai id lists, success rates, an
 * outcome, and dropped or upgraded kadai results.
 */
using System;
using System.Collections.Generic;

namespace FOX3apiClone
{
    [Serializable]
    public class MatchUp : PlayerAction
    {
        public List<int> defKadaiIds;
        public FOX3api.MatchUpDroppedKadai matchUpDroppedKadai;
        public int kadaiSuccessRate;
        public List<int> offKadaiIds;
        public FOX3api.Outcome outcome;
        public int successRate;
        public List<FOX3api.MatchUpUpgradedKadai> matchUpUpgradedKadais;
    }
}
