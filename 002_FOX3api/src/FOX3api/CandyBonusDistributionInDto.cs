/*
 * Request naming a player inventory entry and the points given to each primary parameter.
 */
using System.Collections.Generic;

namespace FOX3api
{
    public class CandyBonusDistributionInDto : BaseInputDto
    {
        public int targetPlayerInventoryId { get; set; }
        public Dictionary<ConfigPlayerPrimaryParameter, int> distribution { get; set; }
    }
}
