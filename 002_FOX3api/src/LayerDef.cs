/*
 * Names the project's Unity layers in two forms: Layer gives each layer's index, and MaskedLayer
 * gives the matching single-bit mask, which is 1 shifted left by that same index. Index values
 * suit places that take one layer, while masks suit places that take a set of layers and are
 * combined with bitwise OR.
 */
using UnityEngine;

public static class LayerDef
{
		/// <summary>
		/// Values are set explicitly and skip 3, 6, 7 and 24, so each must stay equal to the shift
		/// used by its MaskedLayer twin.
		/// </summary>
		public enum Layer
        {
                Default 					= 0,
                TransparentFX 				= 1,
                IgnoreRaycast 				= 2,
                Water 						= 4,
                UI 							= 5,

                NGUI 						= 8,
                NGUIBG 						= 9,
                Player 						= 10,
                stadium 					= 11,
                pitch 						= 12,
                StadiumAds					= 13,
                PlayerInformation			= 14,
                MatchSummary				= 15,
                Effects						= 16,
		        PracticeBall				= 17,
		        NGUITOP						= 18,
		        Transition                  = 19,
		        MatchSummary_Player         = 20,
		        MatchSummary_stadium        = 21,
		        MatchSummary_pitch          = 22,
		        adboard                     = 23,
				MatchScore                  = 25,
				GachaStadium                = 26,
				GachaStage                  = 27,
		}

        /// <summary>
        /// For example, Player is 1 &lt;&lt; 10 = 1024 and pitch is 1 &lt;&lt; 12 = 4096, so Player
        /// | pitch = 5120 selects both layers.
        /// </summary>
        public struct MaskedLayer
        {
                public const int Default 				= 1<<  0;
                public const int TransparentFX 			= 1<<  1;
                public const int IgnoreRaycast 			= 1<<  2;
                public const int Water 					= 1<<  4;
                public const int UI 					= 1<<  5;

                public const int NGUI 					= 1<<  8;
                public const int NGUIBG 				= 1<<  9;
                public const int Player 				= 1<< 10;
                public const int stadium 				= 1<< 11;
                public const int pitch 					= 1<< 12;
                public const int StadiumAds				= 1<< 13;
                public const int PlayerInformation		= 1<< 14;
                public const int MatchSummary			= 1<< 15;
                public const int Effects				= 1<< 16;
                public const int PracticeBall			= 1<< 17;
                public const int NGUITOP				= 1<< 18;
                public const int Transition				= 1<< 19;
				public const int MatchSummary_Player	= 1<< 20;
				public const int MatchSummary_stadium	= 1<< 21;
				public const int MatchSummary_pitch		= 1<< 22;
				public const int adboard				= 1<< 23;
				/// <summary>
				/// Bit 24 is left unset here, matching the gap after adboard in Layer.
				/// </summary>
				public const int MatchScore				= 1<< 25;
				public const int GachaStadium			= 1<< 26;
				public const int GachaStage				= 1<< 27;
        }
}
