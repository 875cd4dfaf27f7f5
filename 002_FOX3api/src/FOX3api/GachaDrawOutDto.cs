/*
 * Extends EventCountStatusOutDto with animation effects, omakeItems, a PlayerReturnType list, a
 * RetryGacha and a nextStep map shaped as in GachaStatusOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class GachaDrawOutDto : EventCountStatusOutDto
	{
		public List<GachaAnimationEffect> animationEffects { get; set; }

		public Dictionary<int, Dictionary<int, int>> nextStep { get; set; }

		public List<ConfigItem> omakeItems { get; set; }

		public List<PlayerReturnType> players { get; set; }

		public RetryGacha retryGacha { get; set; }
	}
}
