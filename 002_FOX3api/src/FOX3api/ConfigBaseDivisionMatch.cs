/*
 * Division match config holding six reward table ids: one item table and one player table for each
 * of win, draw and loss.
 */
namespace FOX3api
{
    public class ConfigBaseDivisionMatch : ConfigBaseObject
    {
        public int drawRewardItemTableId { get; set; }

        public int drawsRewardPlayerTableId { get; set; }

        public int loseRewardItemTableId { get; set; }

        public int loseRewardPlayerTableId { get; set; }

        public int winRewardItemTableId { get; set; }

        public int winRewardPlayerTableId { get; set; }
    }
}
